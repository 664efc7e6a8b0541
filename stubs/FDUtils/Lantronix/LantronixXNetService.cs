// Part of the FDUtils replacement: reading and writing a device's configuration record.
using System.Net;

namespace FDUtils.Lantronix;

/// <summary>
/// Configuration record 0 as the device sent it.
/// </summary>
public sealed class LantronixXNetConfig0(byte[] bytes)
{
    public byte[] Bytes { get; } = bytes;

    /// <summary>
    /// A copy of the record with address, mask and gateway replaced and every other byte unchanged.
    /// </summary>
    public byte[] ToPayload(IPAddress newIp, IPAddress newMask, IPAddress newGateway)
    {
        var payload = (byte[])Bytes.Clone();
        LantronixXNetWire.PutAddress(payload, LantronixXNetWire.AddressOffset, newIp);
        LantronixXNetWire.PutAddress(payload, LantronixXNetWire.MaskOffset, newMask);
        LantronixXNetWire.PutAddress(payload, LantronixXNetWire.GatewayOffset, newGateway);
        return payload;
    }
}

public sealed class LantronixXNetService(LantronixXNetClient client)
{
    /// <summary>
    /// Asks the device by unicast; with no answer in time, asks again by broadcast and takes the
    /// answer from that device. Null when none answers.
    /// </summary>
    public async Task<LantronixXNetConfig0?> ReadConfig0WithBroadcastFallbackAsync(
        IPAddress localAdapterIp,
        IPAddress preferredTargetIp,
        IPAddress broadcastAddress,
        byte flags,
        int timeoutMs)
    {
        var request = LantronixXNetWire.Packet(flags, LantronixXNetWire.ReadConfig);
        var reply = await client.ExchangeAsync(localAdapterIp, preferredTargetIp, false, request, LantronixXNetWire.ReadConfigReply, preferredTargetIp.Equals, timeoutMs)
                    ?? await client.ExchangeAsync(localAdapterIp, broadcastAddress, true, request, LantronixXNetWire.ReadConfigReply, preferredTargetIp.Equals, timeoutMs);
        return reply is { } answer ? new LantronixXNetConfig0(answer.Body) : null;
    }

    /// <summary>
    /// Sends the payload as given to the target by unicast only and waits for its acknowledgement.
    /// </summary>
    public async Task ApplyStaticIpWireExactUnicastOnlyAsync(
        IPAddress localAdapterIp,
        IPAddress targetIp,
        byte[] payload,
        byte flags,
        int timeoutMs)
    {
        var request = LantronixXNetWire.Packet(flags, LantronixXNetWire.WriteConfig, payload);
        var ack = await client.ExchangeAsync(localAdapterIp, targetIp, false, request, LantronixXNetWire.WriteConfigAck, targetIp.Equals, timeoutMs);
        if (ack is null)
        {
            throw new TimeoutException("the device did not acknowledge the configuration write.");
        }
    }
}
