// Part of the FDUtils replacement: the UDP exchange that the discovery client and the service use.
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace FDUtils.Lantronix;

public sealed class LantronixXNetClient
{
    /// <summary>
    /// Sends one request from the local adapter address and returns the body of the first reply
    /// with the expected command from an accepted sender, or null when none comes in time.
    /// </summary>
    public async Task<(byte[] Body, IPAddress From)?> ExchangeAsync(
        IPAddress localAdapterIp,
        IPAddress target,
        bool broadcast,
        byte[] request,
        byte replyCommand,
        Func<IPAddress, bool> accept,
        int timeoutMs)
    {
        using var socket = Open(localAdapterIp, broadcast);
        using var timeout = new CancellationTokenSource(timeoutMs);
        await socket.SendToAsync(request, new IPEndPoint(target, LantronixXNetWire.Port));
        await foreach (var reply in ReceiveAsync(socket, replyCommand, timeout.Token))
        {
            if (accept(reply.From))
            {
                return reply;
            }
        }

        return null;
    }

    internal static Socket Open(IPAddress localAdapterIp, bool broadcast)
    {
        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
        {
            EnableBroadcast = broadcast
        };
        socket.Bind(new IPEndPoint(localAdapterIp, 0));
        return socket;
    }

    /// <summary>
    /// Yields every reply with the given command until the token is cancelled, then ends.
    /// </summary>
    internal static async IAsyncEnumerable<(byte[] Body, IPAddress From)> ReceiveAsync(
        Socket socket,
        byte replyCommand,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        var buffer = new byte[1500];
        while (true)
        {
            SocketReceiveFromResult received;
            try
            {
                received = await socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0), cancellationToken);
            }
            catch (OperationCanceledException)
            {
                yield break;
            }

            var datagram = buffer.AsSpan(0, received.ReceivedBytes);
            if (LantronixXNetWire.Command(datagram) == replyCommand)
            {
                yield return (datagram[LantronixXNetWire.HeaderLength..].ToArray(), ((IPEndPoint)received.RemoteEndPoint).Address);
            }
        }
    }
}
