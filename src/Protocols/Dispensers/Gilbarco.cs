/*
 * Describes the Gilbarco dispenser protocol for channel and position settings. The channel list is
 * the position list plus SPEED. The two Apply methods fill blank entries with the same defaults
 * the field definitions advertise, so a field shown empty and a value saved empty resolve the same
 * way. Both also normalise MODEL so it always ends non-blank, mapping legacy "1B" and "NONE" to
 * "Standard".
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class Gilbarco : IDispenserProtocol
{
    public string Key => "Gilbarco";
    public string MachineKey => "Gilbarco";

    public IEnumerable<FieldDefinition> ChannelFields()
    {
        // SPEED exists only at channel level; PositionFields omits it.
        yield return new FieldDefinition("SPEED", "Channel Speed", FieldKind.Combo, ["Modular", "Legacy"], "Modular", 100);
        yield return new FieldDefinition("SFC", "SFC (Special Function Commands)", FieldKind.Check, "1", 110);
        yield return new FieldDefinition("DIGITMODE", "Digit Mode", FieldKind.Combo, ["5", "6", "7", "8"], "5", 120);
        yield return new FieldDefinition("PPUX10", "PPU x10", FieldKind.Check, "0", 130);
        yield return new FieldDefinition("HOSETEST", "Hose Test", FieldKind.Check, "1", 140);
        // MODEL is built from explicit option items rather than a FieldKind, each pairing display
        // text with a stored value (identical here).
        yield return new FieldDefinition("MODEL", "Model",
            new[] { new OptionItem("Standard", "Standard"), new OptionItem("NEL", "NEL") }, "Standard", 150);
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("SFC", "SFC (Special Function Commands)", FieldKind.Check, "1", 110);
        yield return new FieldDefinition("DIGITMODE", "Digit Mode", FieldKind.Combo, ["5", "6", "7", "8"], "5", 120);
        yield return new FieldDefinition("PPUX10", "PPU x10", FieldKind.Check, "0", 130);
        yield return new FieldDefinition("HOSETEST", "Hose Test", FieldKind.Check, "1", 140);
        yield return new FieldDefinition("MODEL", "Model",
            new[] { new OptionItem("Standard", "Standard"), new OptionItem("NEL", "NEL") }, "Standard", 150);
    }

    /// <summary>
    /// Only blank entries are replaced, so saved values survive. The decimal-place keys VolumeDP,
    /// DollarDP and PPUDP are set here but not by ApplyPositionDefaults.
    /// </summary>
    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP"))) values["VolumeDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP"))) values["DollarDP"] = "2";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP"))) values["PPUDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("SPEED"))) values["SPEED"] = "Modular";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("SFC"))) values["SFC"] = "1";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DIGITMODE"))) values["DIGITMODE"] = "5";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUX10"))) values["PPUX10"] = "0";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("HOSETEST"))) values["HOSETEST"] = "1";
        // A "1B" model in any letter case becomes "Standard". This runs before the blank/NONE
        // check and is independent of it, so "1b" becomes "Standard", "none" becomes "Standard",
        // and "NEL" is kept.
        if (values.GetOrEmpty("MODEL").Equals("1B", StringComparison.OrdinalIgnoreCase))
        {
            values["MODEL"] = "Standard";
        }
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")) ||
            values.GetOrEmpty("MODEL").Equals("NONE", StringComparison.OrdinalIgnoreCase))
        {
            values["MODEL"] = "Standard";
        }
    }

    /// <summary>
    /// Same rules as the channel version, minus SPEED and the decimal-place keys, matching what
    /// PositionFields lists.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("SFC"))) values["SFC"] = "1";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DIGITMODE"))) values["DIGITMODE"] = "5";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUX10"))) values["PPUX10"] = "0";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("HOSETEST"))) values["HOSETEST"] = "1";
        if (values.GetOrEmpty("MODEL").Equals("1B", StringComparison.OrdinalIgnoreCase))
        {
            values["MODEL"] = "Standard";
        }
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")) ||
            values.GetOrEmpty("MODEL").Equals("NONE", StringComparison.OrdinalIgnoreCase))
        {
            values["MODEL"] = "Standard";
        }
    }
}
