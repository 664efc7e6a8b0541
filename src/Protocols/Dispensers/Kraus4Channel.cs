/*
 * Describes the Kraus4Channel dispenser protocol. It lists the same MODEL field and applies the
 * same default rules as Kraus, but under its own keys. Because the code is separate, a change to
 * Kraus defaults is not picked up here and must be made in both classes.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class Kraus4Channel : IDispenserProtocol
{
    public string Key => "Kraus4Channel";
    public string MachineKey => "Kraus4Channel";

    public IEnumerable<FieldDefinition> ChannelFields()
    {
        yield return new FieldDefinition("MODEL", "MODEL", FieldKind.Combo, ["MTI", "KRAUS"], "KRAUS", 120);
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("MODEL", "MODEL", FieldKind.Combo, ["MTI", "KRAUS"], "KRAUS", 120);
    }

    /// <summary>
    /// Decimal-place keys are repaired only if present and blank, whereas MODEL is created when
    /// absent. For example, {VolumeDP: " "} becomes {VolumeDP: 3, MODEL: KRAUS}, and DollarDP is
    /// not added.
    /// </summary>
    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        if (values.TryGetValue("VolumeDP", out var volumeDp) && string.IsNullOrWhiteSpace(volumeDp))
        {
            values["VolumeDP"] = "3";
        }

        if (values.TryGetValue("DollarDP", out var dollarDp) && string.IsNullOrWhiteSpace(dollarDp))
        {
            values["DollarDP"] = "2";
        }

        if (values.TryGetValue("PPUDP", out var ppuDp) && string.IsNullOrWhiteSpace(ppuDp))
        {
            values["PPUDP"] = "3";
        }

        if (!values.TryGetValue("MODEL", out var model) || string.IsNullOrWhiteSpace(model))
        {
            values["MODEL"] = "KRAUS";
        }
    }

    /// <summary>
    /// Fills decimal places only; MODEL keeps whatever the position already holds.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP"))) values["VolumeDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP"))) values["DollarDP"] = "2";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP"))) values["PPUDP"] = "3";
    }
}
