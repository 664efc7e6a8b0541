/*
 * Gives the Tatsuno dispenser one Model field backed by label/value options, and fills blank keys
 * of a settings dictionary, including MODEL, for channels and positions alike. The "AUTO" default
 * appears in both field definitions and in ApplyChannelDefaults, and it must stay one of the
 * ModelOptions values.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocol "Tatsuno" (machine key "Tatsuno"). Has a label/value
    /// Model list; AUTO (auto-detect) is the first option and the default.
    /// </summary>
    public sealed class Tatsuno : IDispenserProtocol
    {
        public string Key => "Tatsuno";
        public string MachineKey => "Tatsuno";

        /// <summary>
        /// The second string of each item is the value that the field lists and defaults refer to.
        /// That is why ApplyChannelDefaults writes "AUTO" rather than the label "Auto detect".
        /// </summary>
        private static readonly OptionItem[] ModelOptions =
        [
            new OptionItem("Auto detect", "AUTO"),
            new OptionItem("Standard", "TATSUNO_STANDARD"),
            new OptionItem("775", "TATSUNO_775"),
            new OptionItem("Hydrogen", "TATSUNO_HYDROGEN")
        ];

        public IEnumerable<FieldDefinition> ChannelFields()
        {
            yield return new FieldDefinition("MODEL", "Model", ModelOptions, "AUTO", 100);
        }

        public IEnumerable<FieldDefinition> PositionFields()
        {
            yield return new FieldDefinition("MODEL", "Model", ModelOptions, "AUTO", 100);
        }

        public void ApplyChannelDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
                values["VolumeDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
                values["DollarDP"] = "2";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
                values["PPUDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("MODEL")))
                values["MODEL"] = "AUTO";
        }

        /// <summary>
        /// Through this delegation, positions get MODEL=AUTO as well.
        /// </summary>
        public void ApplyPositionDefaults(IDictionary<string, string> values)
            => ApplyChannelDefaults(values);
    }
}
