/*
 * Describes the Bennett dispenser settings. The two field lists tell a dialog what to show for a
 * channel and for a position. The two Apply methods fill blank entries of a settings dictionary in
 * place. The field lists and both Apply methods all use "1B" as the Model default, which is a
 * value from modelPairs, so the three must be changed together.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocol "Bennett" (machine key "Bennett"). Its Model options are
    /// label/value <see cref="OptionItem"/>s: a human label paired with the value
    /// the machine gets.
    /// </summary>
    public sealed class Bennett : IDispenserProtocol
    {
        public string Key => "Bennett";
        public string MachineKey => "Bennett";

        /// <summary>
        /// One static list is shared by both field lists. The second string of each item is what
        /// gets stored, so "1B" (labelled "1-Handle Blender (3+0)") is the stored default.
        /// </summary>
        private static readonly List<OptionItem> modelPairs =
        [
            new OptionItem("1-Handle SPD", "1SPD"),
            new OptionItem("1-Handle SPD (6000 Series)", "6000"),
            new OptionItem("1-Handle Blender (3+0)", "1B"),
            new OptionItem("2-Handle Blender (3+1)", "2B"),
            new OptionItem("3-Handle MPD", "3MPD"),
            new OptionItem("3-Handle MPD (8000 Series)", "8000")
        ];

        public IEnumerable<FieldDefinition> ChannelFields()
        {
            yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo,
                ["1", "2"], "1", 100);
            yield return new FieldDefinition("MODEL", "Model", modelPairs, "1B", 110);
        }

        public IEnumerable<FieldDefinition> PositionFields()
        {
            yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo,
                ["1", "2"], "1", 100);
            yield return new FieldDefinition("MODEL", "Model", modelPairs, "1B", 110);
        }

        /// <summary>
        /// Fills only keys whose current value string.IsNullOrWhiteSpace rejects, so a non-blank
        /// MODEL such as "3MPD" is kept. Besides the two Bennett fields, it sets the precision keys
        /// VolumeDP=3, DollarDP=2 and PPUDP=3.
        /// </summary>
        public void ApplyChannelDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
                values["VolumeDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
                values["DollarDP"] = "2";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
                values["PPUDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("NUMOFDISPLAYS")))
                values["NUMOFDISPLAYS"] = "1";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")))
                values["MODEL"] = "1B";
        }

        /// <summary>
        /// Unlike the channel method, this sets no precision keys: only NUMOFDISPLAYS and MODEL get
        /// defaults.
        /// </summary>
        public void ApplyPositionDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("NUMOFDISPLAYS")))
                values["NUMOFDISPLAYS"] = "1";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")))
                values["MODEL"] = "1B";
        }
    }
}
