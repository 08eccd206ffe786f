/*
 * Replaces the inherited number format with a fixed composite format while keeping the inherited
 * localization when one can be read. The result is always wrapped in a ProxyNumberFormat with the
 * default origin.
 */
using Dratanor.Data.NumberFormatting;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class NumberFormatWithoutLocale : ISyntaxPropertyValue<INumberFormat>
{
    private readonly ICompositeNumberFormat _numberFormat;
    public NumberFormatWithoutLocale(ICompositeNumberFormat numberFormat)
    {
        _numberFormat = numberFormat;
    }

    public ITraceableValue<INumberFormat> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var resolvedValue = chainedProperty.ResolveValue(ambientContext, calculations);
        var value = _numberFormat;
        // Localization info is copied only when the chained result is a ProxyNumberFormat. In
        // every other case the fixed format keeps its own localization.
        if (resolvedValue is ProxyNumberFormat proxyFormat)
        {
            value = value.WithLocalizationInfo(proxyFormat.NumberFormat.LocalizationInfo);
            // Both branches report PropertyOrigin.Default regardless of the chained value's
            // origin.
            return new TraceableValue<INumberFormat>(new ProxyNumberFormat(value), PropertyOrigin.Default);
        }
        return new TraceableValue<INumberFormat>(new ProxyNumberFormat(value), PropertyOrigin.Default);
    }
}
