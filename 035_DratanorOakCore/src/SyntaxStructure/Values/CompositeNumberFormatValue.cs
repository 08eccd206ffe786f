/*
 * Supplies a fixed composite number format, wrapped in a new ProxyNumberFormat on every resolve
 * and reported with the origin given at construction. The chained value and the contexts are
 * ignored, so this value replaces whatever came before it. A proxy wrapping a composite format is
 * the shape BlendedNumberFormatValue looks for, so a blended value chained after this one can
 * still adjust the format.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure;


/// <summary>
/// A syntax value that uses an excel style number format for number formatting.
/// </summary>
public sealed class CompositeNumberFormatValue : ISyntaxPropertyValue<INumberFormat>
{
    private readonly ICompositeNumberFormat _compositeNumberFormat;
    private readonly PropertyOrigin _origin;

    public CompositeNumberFormatValue(
        ICompositeNumberFormat compositeNumberFormat,
        PropertyOrigin origin)
    {
        _compositeNumberFormat = compositeNumberFormat;
        _origin = origin;
    }

    private INumberFormat ResolveValueCore(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
        => new ProxyNumberFormat(_compositeNumberFormat);

    public ITraceableValue<INumberFormat> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
        => new TraceableValue<INumberFormat>(
            this.ResolveValueCore(ambientContext, chainedProperty, properties, calculations),
            _origin);
}
