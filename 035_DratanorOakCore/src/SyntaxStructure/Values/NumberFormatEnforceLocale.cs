/*
 * Forces a given localization onto the inherited number format. It resolves the container's value,
 * and when that is a ProxyNumberFormat it rebuilds the proxy around the same format carrying the
 * supplied localization info.
 */
using Dratanor.Data.NumberFormatting;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class NumberFormatEnforceLocale : ISyntaxPropertyValue<INumberFormat>
{
    private readonly NumberFormatLocalizationInfo _localizationInfo;
    public NumberFormatEnforceLocale(NumberFormatLocalizationInfo localizationInfo)
    {
        _localizationInfo = localizationInfo;
    }

    public ITraceableValue<INumberFormat> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var resolvedValue = chainedProperty.ResolveContainer(ambientContext, calculations);
        // Only proxy formats are relocalized. Any other format passes through untouched.
        if (resolvedValue.Value is ProxyNumberFormat proxyFormat)
        {
            var value = proxyFormat.NumberFormat.WithLocalizationInfo(_localizationInfo);
            // In both branches the origin is the resolved container's origin, so this value does
            // not change where the format appears to come from.
            return new TraceableValue<INumberFormat>(new ProxyNumberFormat(value), resolvedValue.Origin);
        }
        return new TraceableValue<INumberFormat>(resolvedValue.Value, resolvedValue.Origin);
    }
}
