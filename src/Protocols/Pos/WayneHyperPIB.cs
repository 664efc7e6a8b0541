/*
 * Supplies defaults for this POS protocol by writing a value only where the current one is null,
 * empty or whitespace.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Pos;

public sealed class WayneHyperPIB : IPosProtocol
{
    public string Key => "WayneHyperPIB";

    public string MachineKey => "WayneHyperPIB";

    public void ApplyDefaults(IDictionary<string, string> values)
    {
        // For example, a VolumeDP of "2" stays, a whitespace DollarDP becomes "2", and an empty
        // PPUDP becomes "3".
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
