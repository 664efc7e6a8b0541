namespace FD2Configuration.Core;

/// <summary>
/// Common base of every protocol kind that the registry keeps.
/// </summary>
public interface IProtocol
{
    /// <summary>
    /// Registry key and display name.
    /// </summary>
    string Key { get; }
}
