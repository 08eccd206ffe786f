namespace Dratanor.Oak.Core.Migration;

/// <summary>
/// A page object that carries the <see cref="ObjectVersion"/> flags of the upgrades applied to it.
/// </summary>
public interface IVersionedObject
{
    ObjectVersion Version { get; }
}
