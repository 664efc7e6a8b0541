/*
 * Applies the POS defaults for this protocol: the decimal places are always overwritten, while the
 * port is filled only when blank.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Pos;

public sealed class FuelDirectSocketSerial : IPosProtocol
{
    public string Key => "FuelDirectSocketSerial";

    public string MachineKey => "FuelDirectSocketSerial";

    public void ApplyDefaults(IDictionary<string, string> values)
    {
        // These three are set unconditionally, so a stored DollarDP of "4" becomes "2".
        values["VolumeDP"] = "3";
        values["DollarDP"] = "2";
        values["PPUDP"] = "3";

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("Port")))
        {
            values["Port"] = Defaults.PosPort;
        }
    }
}
