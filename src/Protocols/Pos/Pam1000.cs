/*
 * Fills blank POS settings with defaults and leaves any non-blank value in place: decimal places
 * 3, 2 and 3, and the port from Defaults.PosPort.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Pos;

public sealed class Pam1000 : IPosProtocol
{
    public string Key => "PAM1000";

    public string MachineKey => "PAM1000";

    public void ApplyDefaults(IDictionary<string, string> values)
    {
        // A value counts as blank when it is null, empty or whitespace; for example, a VolumeDP of
        // " " becomes "3".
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

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("Port")))
        {
            values["Port"] = Defaults.PosPort;
        }
    }
}
