/*
 * Fills any blank volume, dollar and unit-price decimal-place settings and the port in a POS
 * settings dictionary, and keeps values that are already set.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Pos;

public sealed class Pcc : IPosProtocol
{
    public string Key => "PCC";

    public string MachineKey => "PCC";

    public void ApplyDefaults(IDictionary<string, string> values)
    {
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

        // Port falls back to Defaults.PosPort, the same value the other POS protocols here use.
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("Port")))
        {
            values["Port"] = Defaults.PosPort;
        }
    }
}
