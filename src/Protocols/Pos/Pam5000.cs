using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Pos
{
    /// <summary>
    /// POS protocol "PAM5000" (machine key "PAM5000"). It has no protocol-specific
    /// fields and only carries defaults (each value applied when empty).
    /// </summary>
    public sealed class Pam5000 : IPosProtocol
    {
        public string Key => "PAM5000";
        public string MachineKey => "PAM5000";

        /// <summary>
        /// There is no field list here. Each of the four values is set only when missing or
        /// whitespace, so a user's entry, even "0", is never overwritten.
        /// </summary>
        public void ApplyDefaults(IDictionary<string, string> values)
        {
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
                values["VolumeDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
                values["DollarDP"] = "2";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
                values["PPUDP"] = "3";
            if (string.IsNullOrWhiteSpace(values.GetOrEmpty("Port")))
                values["Port"] = Defaults.PosPort;
        }
    }
}
