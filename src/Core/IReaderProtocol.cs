using System.Collections.Generic;

namespace FD2Configuration.Core;

/// <summary>
/// Optional capability interface for protocols that supply their own
/// reader-block fields in addition to the channel fields.
/// </summary>
public interface IReaderProtocol : IProtocol
{
    /// <summary>
    /// Channel field definitions.
    /// </summary>
    IEnumerable<FieldDefinition> ChannelFields();

    /// <summary>
    /// Reader-block field definitions.
    /// </summary>
    IEnumerable<FieldDefinition> ReaderFields();

    /// <summary>
    /// Apply the channel defaults to the given values.
    /// </summary>
    void ApplyChannelDefaults(IDictionary<string, string> values);

    /// <summary>
    /// Apply the defaults to the given values.
    /// </summary>
    void ApplyDefaults(IDictionary<string, string> values);
}
