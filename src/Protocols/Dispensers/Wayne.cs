/*
 * Describes the Wayne dispenser protocol: display count, seven-digit auth, sale capture mode, MOP
 * buttons and a flag to use the dispenser's decimal settings, identical at channel and position
 * level. The Apply methods fill blank entries with the same values the field definitions give as
 * defaults. Only the channel version also sets decimal places.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class Wayne : IDispenserProtocol
{
    public string Key => "Wayne";
    public string MachineKey => "Wayne";

    /// <summary>
    /// The stored values are "0" and "1". The BCD field default and both Apply methods use "1",
    /// which selects BCD money/volume capture.
    /// </summary>
    private static readonly OptionItem[] BcdModeOptions =
    [
        new("Pulse Counts (calculated amounts)", "0"),
        new("BCD Money/Volume (Sales Data)", "1"),
    ];

    public IEnumerable<FieldDefinition> ChannelFields()
    {
        // Each check field here defaults to "0", and the Apply methods write the same strings, so
        // blank and new entries agree.
        yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo, ["1", "2"], "1", 100);
        yield return new FieldDefinition("DIGITDOLLAR7", "7 Digit Auth", FieldKind.Check, "0", 110);
        yield return new FieldDefinition("BCD", "Sale Capture Mode", BcdModeOptions, "1", 130);
        yield return new FieldDefinition("MOP", "MOP Buttons", FieldKind.Check, "0", 140);
        yield return new FieldDefinition("WVDECIMALS", "Use Dispenser DP Settings", FieldKind.Check, "0", 150);
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo, ["1", "2"], "1", 100);
        yield return new FieldDefinition("DIGITDOLLAR7", "7 Digit Auth", FieldKind.Check, "0", 110);
        yield return new FieldDefinition("BCD", "Sale Capture Mode", BcdModeOptions, "1", 130);
        yield return new FieldDefinition("MOP", "MOP Buttons", FieldKind.Check, "0", 140);
        yield return new FieldDefinition("WVDECIMALS", "Use Dispenser DP Settings", FieldKind.Check, "0", 150);
    }

    /// <summary>
    /// Channel defaults add VolumeDP 3, DollarDP 2 and PPUDP 3 before the Wayne-specific keys. Only
    /// null, empty or whitespace values are replaced, so a saved "0" is kept.
    /// </summary>
    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP"))) values["VolumeDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP"))) values["DollarDP"] = "2";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP"))) values["PPUDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("NUMOFDISPLAYS"))) values["NUMOFDISPLAYS"] = "1";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DIGITDOLLAR7"))) values["DIGITDOLLAR7"] = "0";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("BCD"))) values["BCD"] = "1";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MOP"))) values["MOP"] = "0";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("WVDECIMALS"))) values["WVDECIMALS"] = "0";
    }

    /// <summary>
    /// Same five keys and values as the channel version, without the decimal places.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("NUMOFDISPLAYS"))) values["NUMOFDISPLAYS"] = "1";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DIGITDOLLAR7"))) values["DIGITDOLLAR7"] = "0";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("BCD"))) values["BCD"] = "1";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MOP"))) values["MOP"] = "0";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("WVDECIMALS"))) values["WVDECIMALS"] = "0";
    }
}
