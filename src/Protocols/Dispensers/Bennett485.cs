/*
 * Describes the Bennett485 dispenser protocol, where the channel and position levels expose the
 * same two fields: the number of PPU displays and a model whose labels map to short stored codes.
 * Each level's default method fills blank values, and the channel method also seeds the VolumeDP,
 * DollarDP and PPUDP decimal-place settings, which have no field definitions here.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class Bennett485 : IDispenserProtocol
{
    /// <summary>
    /// Each item pairs a display label with the code that gets stored. The MODEL default "1B" must
    /// stay one of these codes; it is the 1-Handle Blender (3+0).
    /// </summary>
    private static readonly List<OptionItem> modelPairs =
    [
        new("1-Handle SPD", "1SPD"),
        new("1-Handle SPD (6000 Series)", "6000"),
        new("1-Handle Blender (3+0)", "1B"),
        new("2-Handle Blender (3+1)", "2B"),
        new("3-Handle MPD", "3MPD"),
        new("3-Handle MPD (8000 Series)", "8000")
    ];

    public string Key => nameof(Bennett485);
    public string MachineKey => nameof(Bennett485);

    public IEnumerable<FieldDefinition> ChannelFields()
    {
        yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo, new[] { "1", "2" }, "1", 100);
        yield return new FieldDefinition("MODEL", "Model", modelPairs, "1B", 110);
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo, new[] { "1", "2" }, "1", 100);
        yield return new FieldDefinition("MODEL", "Model", modelPairs, "1B", 110);
    }

    /// <summary>
    /// Only blank values are replaced. For example, {"VolumeDP":"4","DollarDP":""} keeps VolumeDP
    /// "4", sets DollarDP "2", and adds PPUDP "3", NUMOFDISPLAYS "1" and MODEL "1B".
    /// </summary>
    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
        {
            values["VolumeDP"] = "3";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
        {
            values["DollarDP"] = "2";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
        {
            values["PPUDP"] = "3";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("NUMOFDISPLAYS")))
        {
            values["NUMOFDISPLAYS"] = "1";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")))
        {
            values["MODEL"] = "1B";
        }
    }

    /// <summary>
    /// Fills only the two fields the position level defines, with no decimal-place keys.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("NUMOFDISPLAYS")))
        {
            values["NUMOFDISPLAYS"] = "1";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")))
        {
            values["MODEL"] = "1B";
        }
    }
}
