// Part of the FDUtils replacement: device discovery by directed broadcast.
using System.Net;
using System.Text;

namespace FDUtils.Lantronix;

public sealed class LantronixXNetDeviceInfo
{
    public required IPAddress DeviceIp { get; init; }
    public required string MacAddress { get; init; }
    public required string ProductType { get; init; }
    public required string FirmwareTypeCode { get; init; }
}

public sealed class LantronixXNetDiscoveryClient
{
    /// <summary>
    /// Broadcasts a query from the local adapter address and collects one entry per answering
    /// device until the timeout.
    /// </summary>
    public async Task<IReadOnlyList<LantronixXNetDeviceInfo>> DiscoverAsync(
        IPAddress localIp,
        IPAddress directedBroadcast,
        TimeSpan timeout,
        CancellationToken cancellationToken)
    {
        using var socket = LantronixXNetClient.Open(localIp, broadcast: true);
        using var window = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        window.CancelAfter(timeout);
        await socket.SendToAsync(LantronixXNetWire.Packet(0x00, LantronixXNetWire.Query), new IPEndPoint(directedBroadcast, LantronixXNetWire.Port), cancellationToken);

        var devices = new List<LantronixXNetDeviceInfo>();
        await foreach (var (body, from) in LantronixXNetClient.ReceiveAsync(socket, LantronixXNetWire.QueryReply, window.Token))
        {
            if (body.Length < 7 || devices.Any(d => d.DeviceIp.Equals(from)))
            {
                continue;
            }

            devices.Add(new LantronixXNetDeviceInfo
            {
                DeviceIp = from,
                MacAddress = BitConverter.ToString(body, 0, 6),
                FirmwareTypeCode = body[6].ToString("X2"),
                ProductType = Encoding.ASCII.GetString(body, 7, body.Length - 7)
            });
        }

        cancellationToken.ThrowIfCancellationRequested();
        return devices;
    }
}
