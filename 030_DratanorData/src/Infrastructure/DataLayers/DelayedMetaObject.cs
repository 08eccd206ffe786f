using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// A meta object whose value is built on first request, once the references it needs are read.
/// </summary>
public sealed class DelayedMetaObject(Func<object> factory) : IMetaObject
{
    private readonly Lazy<object> _value = new(factory ?? throw new ArgumentNullException(nameof(factory)));

    public object GetValue(object currentValue = null) => _value.Value;
}
