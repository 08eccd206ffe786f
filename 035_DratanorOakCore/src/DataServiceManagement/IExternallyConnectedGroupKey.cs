namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Identifies a group of externally connected items; keys of different group types are never equal.
/// </summary>
public interface IExternallyConnectedGroupKey : IEquatable<IExternallyConnectedGroupKey>
{
}
