using System.Collections.Generic;

namespace FD2Configuration.Core;

/// <summary>
/// A tank-gauge (ATG) protocol.
/// </summary>
public interface IAtgProtocol : IProtocol
{
    /// <summary>
    /// Apply the defaults to the given values.
    /// </summary>
    void ApplyDefaults(IDictionary<string, string> values);
}
