namespace Dratanor.Serialization.MetaObjects;

/// <summary>
/// Empty <see cref="IMetaObject"/> for nullables.
/// </summary>
public sealed class EmptyNullableMetaObject<T> : IMetaObject where T : struct
{
    /// <inheritdoc />
    public object GetValue(object currentValue = null)
    {
        return null;
    }
}
