/*
 * Gives the Deer dispenser two combo fields, NUMOFDISPLAYS (1 or 2) and DIGITPRESET (4 or 6),
 * which are identical on channel and position. It also fills blank precision keys in a settings
 * dictionary.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser
{
    /// <summary>
    /// Dispenser protocol "Deer" (machine key "Deer"). DIGITPRESET is offered on both
    /// the channel and the position dialog.
    /// </summary>
    public sealed class Deer : IDispenserProtocol
    {
        public string Key => "Deer";
        public string MachineKey => "Deer";

        public IEnumerable<FieldDefinition> ChannelFields()
        {
            yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo,
                ["1", "2"], "1", 100);
            yield return new FieldDefinition("DIGITPRESET", "DIGITPRESET", FieldKind.Combo,
                ["4", "6"], "4", 120);
        }

        public IEnumerable<FieldDefinition> PositionFields()
        {
            yield return new FieldDefinition("NUMOFDISPLAYS", "# of PPU Displays", FieldKind.Combo,
                ["1", "2"], "1", 100);
            yield return new FieldDefinition("DIGITPRESET", "DIGITPRESET", FieldKind.Combo,
                ["4", "6"], "4", 120);
        }

        /// <summary>
        /// Only VolumeDP, DollarDP and PPUDP are filled. NUMOFDISPLAYS and DIGITPRESET keep
        /// whatever the dictionary holds, so their "1" and "4" defaults come only from the field
        /// definitions.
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

        /// <summary>
        /// Delegates, so a position dictionary receives the same three precision values as a
        /// channel.
        /// </summary>
        public void ApplyPositionDefaults(IDictionary<string, string> values)
            => ApplyChannelDefaults(values);
    }
}
