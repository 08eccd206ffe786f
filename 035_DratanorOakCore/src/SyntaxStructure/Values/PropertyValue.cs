/*
 * Property value that holds a fixed traceable value. ResolveValue ignores all of its arguments and
 * returns the same stored value each time, and Create wraps a plain value together with the given
 * origin.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class PropertyValue<TValue> : ISyntaxPropertyValue<TValue>
{
    private readonly ITraceableValue<TValue> _value;

    public static PropertyValue<TValue> Create(TValue value, PropertyOrigin origin)
    {
        return new PropertyValue<TValue>(new TraceableValue<TValue>(value, origin));
    }

    /// <summary>
    /// A null traceable value is rejected here, so ResolveValue cannot return null.
    /// </summary>
    public PropertyValue(ITraceableValue<TValue> value) => _value = value ?? throw new ArgumentNullException(nameof(value));

    public ITraceableValue<TValue> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<TValue> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return _value;
    }
}
