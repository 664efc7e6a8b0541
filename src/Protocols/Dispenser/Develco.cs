/*
 * Gives the Develco dispenser no extra fields. Its only effect is to fill blank precision keys
 * with VolumeDP=3, DollarDP=2 and PPUDP=3, for channels and, through delegation, for positions.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocol "Develco" (machine key "Develco"). No protocol-specific
    /// fields; only the precision defaults.
    /// </summary>
    public sealed class Develco : IDispenserProtocol
    {
        public string Key => "Develco";
        public string MachineKey => "Develco";

        public IEnumerable<FieldDefinition> ChannelFields()
        {
            yield break;
        }

        public IEnumerable<FieldDefinition> PositionFields()
        {
            yield break;
        }

        /// <summary>
        /// A key with a non-blank value, for example VolumeDP="2", is left alone; only values that
        /// string.IsNullOrWhiteSpace rejects are overwritten.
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
