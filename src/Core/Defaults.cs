namespace FD2Configuration.Core;

/// <summary>
/// Default values for protocols, addresses and ports, each declared once.
/// </summary>
public static class Defaults
{
    // --- Protocol names ---
    public const string DispenserProtocol = "Generic";
    public const string ReaderProtocol = "CONEXXUS";
    public const string PosProtocol = "PCC";
    public const string AtgProtocol = "VR350";
    public const string PriceSignProtocol = "GENERIC";
    public const string CommType = "Ethernet";

    // --- IP addresses ---
    /// <summary>Default address for the "Generic" protocol: the local host.</summary>
    public const string IpGeneric = "127.0.0.1";
    /// <summary>Default address for every other protocol: a typical LAN controller address.</summary>
    public const string IpOther = "192.168.0.200";

    // --- Ports (kept as strings) ---
    public const string PosPort = "9200";
    public const string ReaderPort = "9700";
    public const string AtgPort = "10004";
    /// <summary>
    /// This is a serial port name rather than a number, which is one reason the ports are kept as
    /// strings.
    /// </summary>
    public const string PriceSignSerialPort = "COM1";
    public const string PriceSignTcpPort = "11001";

    /// <summary>
    /// The dispenser-controller IP default for a given connection protocol: <see cref="IpGeneric"/>
    /// for the "Generic" protocol, otherwise <see cref="IpOther"/>.
    /// </summary>
    public static string IpForDispenserProtocol(string protocol)
    {
        // Null is treated as empty, so null or any unmatched name gives IpOther. The match ignores
        // case, so "GENERIC" and "generic" also give IpGeneric.
        return string.Equals(protocol ?? "", DispenserProtocol, System.StringComparison.OrdinalIgnoreCase)
            ? IpGeneric
            : IpOther;
    }
}
