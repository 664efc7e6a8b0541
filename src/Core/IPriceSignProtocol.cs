namespace FD2Configuration.Core;

/// <summary>
/// A price-sign protocol kind for the registry.
/// </summary>
public interface IPriceSignProtocol : IProtocol
{
}
