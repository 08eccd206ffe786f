/*
 * Shared singleton meta object whose value is always null, whatever current value is passed.
 */
namespace Dratanor.Serialization.MetaObjects;

internal sealed class NullMetaObject : IMetaObject
{
    internal static readonly NullMetaObject Default = new NullMetaObject();

    private NullMetaObject()
    {
    }

    /// <inheritdoc />
    public object GetValue(object currentValue = null)
    {
        return null;
    }
}
