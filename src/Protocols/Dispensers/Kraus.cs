/*
 * Describes the Kraus dispenser protocol. Its only listed field is MODEL (MTI or KRAUS), at both
 * channel and position level, and it fills defaults for the model and decimal places.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class Kraus : IDispenserProtocol
{
    public string Key => "Kraus";
    public string MachineKey => "Kraus";

    public IEnumerable<FieldDefinition> ChannelFields()
    {
        yield return new FieldDefinition("MODEL", "MODEL", FieldKind.Combo, ["MTI", "KRAUS"], "KRAUS", 120);
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("MODEL", "MODEL", FieldKind.Combo, ["MTI", "KRAUS"], "KRAUS", 120);
    }

    /// <summary>
    /// Unlike the other default methods, this one fixes VolumeDP, DollarDP and PPUDP only when the
    /// key already exists with a blank value; an absent key stays absent. MODEL is added when
    /// missing or blank, so an empty dictionary becomes {MODEL: KRAUS}.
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
    /// Position defaults touch only the decimal places, not MODEL.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP"))) values["VolumeDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP"))) values["DollarDP"] = "2";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP"))) values["PPUDP"] = "3";
    }
}
