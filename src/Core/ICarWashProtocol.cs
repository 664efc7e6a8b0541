namespace FD2Configuration.Core;

/// <summary>
/// A car-wash protocol kind for the registry.
/// </summary>
public interface ICarWashProtocol : IProtocol
{
}
