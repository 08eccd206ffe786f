namespace Dratanor.Serialization.MetaObjects;

/// <summary>
/// A value read from a stream, made into an object on demand (after all references are read).
/// </summary>
public interface IMetaObject
{
    object GetValue(object currentValue = null);
}
