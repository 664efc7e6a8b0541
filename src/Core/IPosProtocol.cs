using System.Collections.Generic;

namespace FD2Configuration.Core;

/// <summary>
/// A POS protocol, which only carries defaults.
/// </summary>
public interface IPosProtocol : IProtocol
{
    /// <summary>
    /// Apply the defaults to the given values.
    /// </summary>
    void ApplyDefaults(IDictionary<string, string> values);
}
