// Part of the FDUtils replacement. The wire layout below is this replacement's own, shared by the
// client and by the device stand-in in stubs/LantronixDevice.
using System.Net;

namespace FDUtils.Lantronix;

/// <summary>
/// Every datagram starts with a four-byte header: 0x00, 0x00, the flags, the command; a body
/// follows. A query (F6) is answered by F7 with the MAC address (6 bytes), the firmware type code
/// (1 byte) and the product type (ASCII). A config read (F8) is answered by F9 with the
/// configuration record; a config write (FA) carries the record and is acknowledged by FB. The
/// record holds the address, mask and gateway at offsets 0, 4 and 8.
/// </summary>
public static class LantronixXNetWire
{
    public const int Port = 30718;
    public const byte Query = 0xF6;
    public const byte QueryReply = 0xF7;
    public const byte ReadConfig = 0xF8;
    public const byte ReadConfigReply = 0xF9;
    public const byte WriteConfig = 0xFA;
    public const byte WriteConfigAck = 0xFB;
    public const int HeaderLength = 4;
    public const int RecordLength = 120;
    public const int AddressOffset = 0;
    public const int MaskOffset = 4;
    public const int GatewayOffset = 8;

    public static byte[] Packet(byte flags, byte command, byte[]? body = null) =>
        [0x00, 0x00, flags, command, .. body ?? []];

    /// <summary>
    /// The command of a datagram, or 0 when it is shorter than a header.
    /// </summary>
    public static byte Command(ReadOnlySpan<byte> datagram) =>
        datagram.Length >= HeaderLength ? datagram[3] : (byte)0;

    /// <summary>
    /// Writes an IPv4 address into a record; any other address is refused.
    /// </summary>
    public static void PutAddress(byte[] record, int offset, IPAddress address)
    {
        if (address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
        {
            throw new ArgumentException("Only IPv4 addresses can be assigned.");
        }

        address.GetAddressBytes().CopyTo(record, offset);
    }
}
