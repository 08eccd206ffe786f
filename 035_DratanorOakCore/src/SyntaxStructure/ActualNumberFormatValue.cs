/*
 * Wraps a fixed composite number format as a property value that ignores the path, context and
 * inherited chain. It resolves to a proxy over that format, marked as static formatting. Equality
 * and hashing follow the wrapped format.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ActualNumberFormatValue : INumberFormatValue
{
    public ICompositeNumberFormat CompositeNumberFormat { get; }

    public ActualNumberFormatValue(ICompositeNumberFormat compositeNumberFormat)
    {
        CompositeNumberFormat = compositeNumberFormat;
    }

    public override bool Equals(object? obj)
        => obj is ActualNumberFormatValue value && CompositeNumberFormat.Equals(value.CompositeNumberFormat);

    /// <summary>
    /// The hash derives from the wrapped format, so two values wrapping equal formats hash alike,
    /// matching Equals.
    /// </summary>
    public override int GetHashCode() => 949845945 + CompositeNumberFormat.GetHashCode();

    public TraceableValue<INumberFormat> Resolve(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
        => TraceableValue.StaticFormatting((INumberFormat)new ProxyNumberFormat(CompositeNumberFormat));

    public class Serializer : CompositeSerializer<ActualNumberFormatValue>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Field 0 holds the wrapped format, the only state this type carries.
            RegisterMember<ICompositeNumberFormat>(0, nameof(ActualNumberFormatValue.CompositeNumberFormat));
        }
    }
}
