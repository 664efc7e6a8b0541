/*
 * Describes a dispenser protocol that adds no channel or position fields and only fills blank
 * decimal-place settings in the caller's dictionary.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Dispenser;

public sealed class GenericDispenser : IDispenserProtocol
{
    public string Key => "Generic";

    public string MachineKey => "Generic";

    /// <summary>
    /// Yields nothing, so enumerating the channel fields gives an empty sequence.
    /// </summary>
    public IEnumerable<FieldDefinition> ChannelFields()
    {
        yield break;
    }

    public IEnumerable<FieldDefinition> PositionFields()
    {
        yield break;
    }

    public void ApplyChannelDefaults(IDictionary<string, string> values)
    {
        // Each setting is written only when its current value is null, empty or whitespace, so a
        // stored DollarDP of "4" is kept.
        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("VolumeDP")))
        {
            values["VolumeDP"] = "3";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("DollarDP")))
        {
            values["DollarDP"] = "2";
        }

        if (string.IsNullOrWhiteSpace(values.GetOrEmpty("PPUDP")))
        {
            values["PPUDP"] = "3";
        }
    }

    public void ApplyPositionDefaults(IDictionary<string, string> values)
    {
        // Positions share the channel rules exactly.
        ApplyChannelDefaults(values);
    }
}
