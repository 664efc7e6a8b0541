// Working replacement for the maker's FDUtils library (not served by any registry), written from
// the editor's calls: only the members the editor uses.
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace FDUtils;

public static class Utils
{
    /// <summary>
    /// Makes the folder of the running program the current directory.
    /// </summary>
    public static void SetWorkingDirectoryToProcessLocation() =>
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);

    /// <summary>
    /// One entry per IPv4 address of every interface that is up, loopback included, in the order
    /// the system lists them: the subnet's network address, the mask and the local address.
    /// </summary>
    public static List<(IPAddress Network, IPAddress Mask, IPAddress Local)> GetIPv4Subnets()
    {
        var subnets = new List<(IPAddress, IPAddress, IPAddress)>();
        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            // Linux reports an active loopback interface as Unknown rather than Up.
            if (nic.OperationalStatus is not (OperationalStatus.Up or OperationalStatus.Unknown))
            {
                continue;
            }

            foreach (var unicast in nic.GetIPProperties().UnicastAddresses)
            {
                if (unicast.Address.AddressFamily != AddressFamily.InterNetwork)
                {
                    continue;
                }

                var local = unicast.Address.GetAddressBytes();
                var mask = unicast.IPv4Mask.GetAddressBytes();
                var network = new byte[4];
                for (var i = 0; i < 4; i++)
                {
                    network[i] = (byte)(local[i] & mask[i]);
                }

                subnets.Add((new IPAddress(network), unicast.IPv4Mask, unicast.Address));
            }
        }

        return subnets;
    }
}
