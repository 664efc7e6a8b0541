using System.Collections.Generic;

namespace FD2Configuration.Core;

/// <summary>
/// A dispenser protocol with its own channel and fueling-position fields.
/// </summary>
public interface IDispenserProtocol : IProtocol
{
    /// <summary>
    /// Channel field definitions.
    /// </summary>
    IEnumerable<FieldDefinition> ChannelFields();

    /// <summary>
    /// Fueling-position field definitions.
    /// </summary>
    IEnumerable<FieldDefinition> PositionFields();

    /// <summary>
    /// Apply the channel defaults to the given values.
    /// </summary>
    void ApplyChannelDefaults(IDictionary<string, string> values);

    /// <summary>
    /// Apply the fueling-position defaults to the given values.
    /// </summary>
    void ApplyPositionDefaults(IDictionary<string, string> values);
}
