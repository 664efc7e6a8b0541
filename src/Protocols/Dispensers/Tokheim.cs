/*
 * Describes the Tokheim dispenser protocol: a model choice and a gallons/liters unit at both
 * channel and position level, plus defaults for blank entries.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class Tokheim : IDispenserProtocol
{
    public string Key => "Tokheim";
    public string MachineKey => "Tokheim";

    /// <summary>
    /// Shared by both field lists. The second element of each pair is the stored value, so the
    /// "162" default and the Apply methods refer to it, not to the display text.
    /// </summary>
    private static readonly List<OptionItem> modelPairs =
    [
        new("162 (Mechanical)", "162"),
        new("262 (incl. Kraus emulation)", "262"),
        new("TCS Blender", "TCSBLENDER"),
        new("TCS Variable Blender", "TCSVARIABLE"),
        new("MMD", "MMD"),
        new("TCS", "TCS"),
    ];

    public IEnumerable<FieldDefinition> ChannelFields()
    {
        yield return new FieldDefinition("MODEL", "Model", modelPairs, "162", 100);
        yield return new FieldDefinition("GALLONS", "Gallons/Liters", FieldKind.Combo, ["Gallons", "Liters"], "Gallons", 110);
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("MODEL", "Model", modelPairs, "162", 100);
        yield return new FieldDefinition("GALLONS", "Gallons/Liters", FieldKind.Combo, ["Gallons", "Liters"], "Gallons", 110);
    }

    /// <summary>
    /// Channel defaults also set decimal places (3, 2, 3). A blank MODEL becomes "162", matching
    /// the field default, and a blank GALLONS becomes "Gallons".
    /// </summary>
    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP"))) values["VolumeDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP"))) values["DollarDP"] = "2";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP"))) values["PPUDP"] = "3";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL"))) values["MODEL"] = "162";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("GALLONS"))) values["GALLONS"] = "Gallons";
    }

    /// <summary>
    /// Position defaults omit the decimal-place keys, so VolumeDP, DollarDP and PPUDP are left as
    /// given.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL"))) values["MODEL"] = "162";
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("GALLONS"))) values["GALLONS"] = "Gallons";
    }
}
