// Stand-in for a Lantronix device (hardware): it answers discovery broadcasts, config reads and
// config writes on UDP 30718 in the wire layout of FDUtils.Lantronix.LantronixXNetWire.
using System.Net;
using System.Net.Sockets;
using System.Text;
using FDUtils.Lantronix;

namespace LantronixDevice;

public sealed class SimulatedDevice
{
    private readonly byte[] record = new byte[LantronixXNetWire.RecordLength];
    private readonly byte[] identity;
    private readonly Socket broadcastListener;
    private Socket unicast;

    public SimulatedDevice(IPAddress address)
    {
        Address = address;
        var bytes = address.GetAddressBytes();
        identity = [0x00, 0x20, 0x4A, bytes[1], bytes[2], bytes[3], 0x61, .. Encoding.ASCII.GetBytes("XPORT")];
        for (var i = 0; i < record.Length; i++)
        {
            record[i] = (byte)i;
        }

        LantronixXNetWire.PutAddress(record, LantronixXNetWire.AddressOffset, address);
        LantronixXNetWire.PutAddress(record, LantronixXNetWire.MaskOffset, IPAddress.Parse("255.0.0.0"));
        LantronixXNetWire.PutAddress(record, LantronixXNetWire.GatewayOffset, IPAddress.Loopback);
        broadcastListener = Bind(IPAddress.Any);
        unicast = Bind(address);
    }

    private IPAddress Address { get; set; }

    /// <summary>
    /// Answers until the token is cancelled.
    /// </summary>
    public Task RunAsync(CancellationToken cancellationToken) =>
        Task.WhenAll(AnswerBroadcastsAsync(cancellationToken), AnswerUnicastAsync(cancellationToken));

    private async Task AnswerBroadcastsAsync(CancellationToken cancellationToken)
    {
        using var _ = broadcastListener;
        while (await ReceiveAsync(broadcastListener, cancellationToken) is var (command, _, from))
        {
            if (command == LantronixXNetWire.Query)
            {
                Log("discovery query from " + from);
                await unicast.SendToAsync(LantronixXNetWire.Packet(0x00, LantronixXNetWire.QueryReply, identity), from);
            }
        }
    }

    private async Task AnswerUnicastAsync(CancellationToken cancellationToken)
    {
        while (await ReceiveAsync(unicast, cancellationToken) is var (command, body, from))
        {
            if (command == LantronixXNetWire.ReadConfig)
            {
                Log("config read from " + from);
                await unicast.SendToAsync(LantronixXNetWire.Packet(0x00, LantronixXNetWire.ReadConfigReply, record), from);
            }
            else if (command == LantronixXNetWire.WriteConfig && body.Length == record.Length)
            {
                body.CopyTo(record, 0);
                var newAddress = new IPAddress(record.AsSpan(LantronixXNetWire.AddressOffset, 4));
                Log("config write from " + from + ", new address " + newAddress);
                await unicast.SendToAsync(LantronixXNetWire.Packet(0x00, LantronixXNetWire.WriteConfigAck), from);
                unicast.Dispose();
                unicast = Bind(newAddress);
                Address = newAddress;
            }
        }

        unicast.Dispose();
    }

    private static Socket Bind(IPAddress address)
    {
        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        socket.Bind(new IPEndPoint(address, LantronixXNetWire.Port));
        return socket;
    }

    /// <summary>
    /// The next datagram's command, body and sender, or null once the token is cancelled.
    /// </summary>
    private static async Task<(byte Command, byte[] Body, IPEndPoint From)?> ReceiveAsync(Socket socket, CancellationToken cancellationToken)
    {
        var buffer = new byte[1500];
        try
        {
            var received = await socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0), cancellationToken);
            var datagram = buffer.AsSpan(0, received.ReceivedBytes);
            return (LantronixXNetWire.Command(datagram), datagram[Math.Min(datagram.Length, LantronixXNetWire.HeaderLength)..].ToArray(), (IPEndPoint)received.RemoteEndPoint);
        }
        catch (OperationCanceledException)
        {
            return null;
        }
    }

    private void Log(string request) => Console.WriteLine(Address + ": " + request);
}
