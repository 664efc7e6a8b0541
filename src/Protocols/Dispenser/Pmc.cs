/*
 * Gives the PMC dispenser one combo field, PRESETTYPE (Dollar or Volume), on both channel and
 * position, and fills blank precision keys in a settings dictionary.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocol "PMC" (machine key "PMC"). Its only protocol-specific field
    /// is PRESETTYPE, offered on both the channel and the position panel.
    /// </summary>
    public sealed class Pmc : IDispenserProtocol
    {
        public string Key => "PMC";
        public string MachineKey => "PMC";

        public IEnumerable<FieldDefinition> ChannelFields()
        {
            yield return new FieldDefinition("PRESETTYPE", "PRESETTYPE", FieldKind.Combo,
                ["Dollar", "Volume"], "Dollar", 110);
        }

        public IEnumerable<FieldDefinition> PositionFields()
        {
            yield return new FieldDefinition("PRESETTYPE", "PRESETTYPE", FieldKind.Combo,
                ["Dollar", "Volume"], "Dollar", 110);
        }

        /// <summary>
        /// PRESETTYPE is not among the filled keys, so its "Dollar" default exists only in the
        /// field definitions. Position dictionaries go through this same method.
        /// </summary>
        public void ApplyChannelDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
                values["VolumeDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
                values["DollarDP"] = "2";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
                values["PPUDP"] = "3";
        }

        public void ApplyPositionDefaults(IDictionary<string, string> values)
            => ApplyChannelDefaults(values);
    }
}
