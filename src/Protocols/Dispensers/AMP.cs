/*
 * Describes the AMP dispenser protocol. It has no channel-level settings, and each position
 * carries four free-text fields (network address, terminal serial, auth code and API base URL),
 * all of which default to empty.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispensers;

public sealed class AMP : IDispenserProtocol
{
    public string Key => "AMP";
    public string MachineKey => "AMP";

    /// <summary>
    /// Yields nothing, so a channel using this protocol shows no protocol-specific fields.
    /// </summary>
    public IEnumerable<FieldDefinition> ChannelFields()
    {
        yield break;
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield return new FieldDefinition("IPADDRESS", "IP Address", FieldKind.Text, string.Empty, 100);
        yield return new FieldDefinition("TERMINALSERIALNUMBER", "Terminal Serial Number", FieldKind.Text, string.Empty, 110);
        yield return new FieldDefinition("AUTHCODE", "Auth Code", FieldKind.Text, string.Empty, 120);
        yield return new FieldDefinition("APIBASEURL", "API Base URL", FieldKind.Text, string.Empty, 130);
    }

    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        // No channel fields.
    }

    /// <summary>
    /// Whitespace-only values collapse to an empty string, and any key the lookup reports as blank
    /// is written, so all four keys end up in the dictionary after the call.
    /// </summary>
    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("IPADDRESS"))) values["IPADDRESS"] = string.Empty;
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("TERMINALSERIALNUMBER"))) values["TERMINALSERIALNUMBER"] = string.Empty;
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("AUTHCODE"))) values["AUTHCODE"] = string.Empty;
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("APIBASEURL"))) values["APIBASEURL"] = string.Empty;
    }
}
