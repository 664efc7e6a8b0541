/*
 * Describes the Conexxus card reader. ChannelFields lists checkbox and text settings for a
 * channel, and ReaderFields lists the reader's own Model, Port and QUICKCHIP settings. Two methods
 * fill blank dictionary entries: channel defaults are taken from ChannelFields itself, while
 * reader defaults are written out by hand.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Reader
{
    /// <summary>
    /// Reader protocol "Conexxus" (machine key "CONEXXUS"), with its channel and
    /// reader field lists and defaults expressed as data.
    /// </summary>
    public sealed class Conexxus : IReaderProtocol
    {
        public string Key => "CONEXXUS";
        public string MachineKey => "CONEXXUS";

        /// <summary>
        /// The check fields default to "0", and the two ID fields hold numbers as text, "4" and
        /// "8".
        /// </summary>
        public IEnumerable<FieldDefinition> ChannelFields()
        {
            yield return new FieldDefinition("TestAutoCompleteEMVTransactions", "Auto-complete test EMV",
                FieldKind.Check, "0", 210);
            yield return new FieldDefinition("ManualFallbackMagSoftKeyEnabled", "Manual fallback key",
                FieldKind.Check, "0", 220);
            yield return new FieldDefinition("ManualFallbackMagSoftKeyId", "Fallback key ID",
                FieldKind.Text, "4", 230);
            yield return new FieldDefinition("ManualFallbackMagSoftKeyText", "Fallback key text",
                FieldKind.Text, "Manual Entry", 240);
            yield return new FieldDefinition("ManualFallbackMagCancelSoftKeyId", "Cancel key ID",
                FieldKind.Text, "8", 250);
            yield return new FieldDefinition("ManualFallbackMagCancelSoftKeyText", "Cancel key text",
                FieldKind.Text, "Cancel", 260);
        }

        public IEnumerable<FieldDefinition> ReaderFields()
        {
            yield return new FieldDefinition("MODEL", "Model", FieldKind.Combo,
                ["WAYNE", "BENNETT", "INVENCO"], "WAYNE", 110);
            // Uses the same Defaults.ReaderPort value that ApplyDefaults writes, so both stay in
            // step if that constant changes.
            yield return new FieldDefinition("Port", "Port", FieldKind.Text, Defaults.ReaderPort, 120);
            yield return new FieldDefinition("QUICKCHIP", "QUICKCHIP", FieldKind.Combo,
                ["YES", "NO"], "YES", 130);
        }

        /// <summary>
        /// Walks ChannelFields and writes each field's DefaultValue wherever the current value is
        /// blank, so adding a field there also adds its default. For example, a missing
        /// ManualFallbackMagSoftKeyText becomes "Manual Entry".
        /// </summary>
        public void ApplyChannelDefaults(IDictionary<string, string> values)
        {
            foreach (var field in ChannelFields())
            {
                if (string.IsNullOrWhiteSpace(values.GetOrEmpty(field.Name)))
                    values[field.Name] = field.DefaultValue;
            }
        }

        /// <summary>
        /// Reader defaults are written by hand rather than read from ReaderFields, so QUICKCHIP "YES"
        /// must match the definition there. MODEL is not filled here.
        /// </summary>
        public void ApplyDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("Port")))
                values["Port"] = Defaults.ReaderPort;
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("QUICKCHIP")))
                values["QUICKCHIP"] = "YES";
        }
    }
}
