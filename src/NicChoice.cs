/*
 * Pairs a display label with a local IP address and subnet mask, both defaulting to IPAddress.Any;
 * ToString returns the label.
 */
using System.Net;

public sealed class NicChoice
{
    public string Display { get; set; } = string.Empty;

    public IPAddress LocalIp  { get; set; } = IPAddress.Any;
    public IPAddress Mask { get; set; } = IPAddress.Any;

    public override string ToString() => Display;
}
