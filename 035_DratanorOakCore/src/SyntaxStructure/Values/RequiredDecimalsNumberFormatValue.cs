/*
 * Resolves the inherited number format and raises its decimals to at least RequiredDecimals. This
 * applies only to a ProxyNumberFormat that wraps a CompositeNumberFormat. Any other format is
 * passed through unchanged, and the inherited origin is kept.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RequiredDecimalsNumberFormatValue : ISyntaxPropertyValue<INumberFormat>
{
    public RequiredDecimalsNumberFormatValue(int requiredDecimals) =>
        RequiredDecimals = requiredDecimals;


    public int RequiredDecimals { get; }


    private ICompositeNumberFormat MapCompositeNumberFormat(ICompositeNumberFormat numberFormat)
    {
        if (numberFormat is CompositeNumberFormat compositeNumberFormat)
        {
            var section = compositeNumberFormat.PositiveFormat;
            // Only the positive section is checked. For example, RequiredDecimals 3 and Scale 1
            // give 2. A section with 1 decimal is raised to 2, one with 4 keeps 4, and a general
            // section is always dictated.
            var dictatedDecimals = RequiredDecimals - section.Scale;
            if (section.IsGeneral() || section.GetDecimals() < dictatedDecimals)
                numberFormat = compositeNumberFormat.DictateDecimals(dictatedDecimals);
        }

        return numberFormat;
    }


    private INumberFormat MapNumberFormat(INumberFormat numberFormat) =>
        numberFormat is not ProxyNumberFormat proxy
            ? numberFormat
            : new ProxyNumberFormat(MapCompositeNumberFormat(proxy.NumberFormat));


    public ITraceableValue<INumberFormat> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<INumberFormat> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var inheritedValue = chainedProperty.ResolveContainer(ambientContext, calculations);
        // WithValue wraps the mapped format so the traced origin of the inherited value is
        // preserved.
        return inheritedValue.Value.Pipe(MapNumberFormat).Pipe(inheritedValue.WithValue);
    }
}
