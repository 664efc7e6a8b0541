/*
 * Gives the Dart dispenser no extra fields and fills blank precision keys in a settings dictionary
 * with VolumeDP=3, DollarDP=2 and PPUDP=3. The position method reuses the channel method, so both
 * kinds of dictionary get the same three values.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocol "DW_Dart" (machine key "DW_Dart"). No protocol-specific
    /// fields, just the precision defaults (VolumeDP=3, DollarDP=2, PPUDP=3).
    /// </summary>
    public sealed class Dart : IDispenserProtocol
    {
        public string Key => "DW_Dart";
        public string MachineKey => "DW_Dart";

        public IEnumerable<FieldDefinition> ChannelFields()
        {
            // yield break makes the result an empty sequence rather than null, so callers can
            // enumerate it without a check.
            yield break;
        }

        public IEnumerable<FieldDefinition> PositionFields()
        {
            yield break;
        }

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
