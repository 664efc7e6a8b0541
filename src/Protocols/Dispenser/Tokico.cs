/*
 * Defines two dispenser protocols that share all their behavior through TokicoBase and differ only
 * in their keys. Key is mixed case while MachineKey is upper case, for example "Tokico" and
 * "TOKICO".
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocols "Tokico"/"Tokiko". Both have no protocol-specific fields and
    /// share the defaults in <see cref="TokicoBase"/> (VolumeDP=3, DollarDP=2, PPUDP=2);
    /// the two subclasses differ only in Key/MachineKey.
    /// </summary>
    public abstract class TokicoBase : IDispenserProtocol
    {
        public abstract string Key { get; }
        public abstract string MachineKey { get; }

        /// <summary>
        /// The empty collection expression returns an empty sequence, so neither protocol adds
        /// fields.
        /// </summary>
        public IEnumerable<FieldDefinition> ChannelFields() => [];
        public IEnumerable<FieldDefinition> PositionFields() => [];

        public void ApplyChannelDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
                values["VolumeDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
                values["DollarDP"] = "2";
            // PPUDP defaults to 2 here, where the other dispenser protocols use 3.
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
                values["PPUDP"] = "2";
        }

        /// <summary>
        /// Position dictionaries get the same three values as channels.
        /// </summary>
        public void ApplyPositionDefaults(IDictionary<string, string> values)
            => ApplyChannelDefaults(values);
    }

    public sealed class Tokico : TokicoBase
    {
        public override string Key => "Tokico";
        public override string MachineKey => "TOKICO";
    }

    public sealed class Tokiko : TokicoBase
    {
        public override string Key => "Tokiko";
        public override string MachineKey => "TOKIKO";
    }
}
