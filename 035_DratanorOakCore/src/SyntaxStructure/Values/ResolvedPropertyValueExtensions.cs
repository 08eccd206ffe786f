
/*
 * Gets the number-format value behind a resolved number-format property. A
 * NumberFormatPropertyValue source supplies its own value. Otherwise a force-date or proxy format
 * is wrapped by its runtime type, and any other format type throws NotSupportedException.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public static class ResolvedPropertyValueExtensions
{
    public static INumberFormatValue ExtractNumberFormatValue(this ResolvedPropertyValue<INumberFormat> resolvedPropertyValue)
    {
        // This check comes first, so the source's stored value wins even when the resolved value
        // is a force-date or proxy format.
        if( resolvedPropertyValue.PropertyValue is NumberFormatPropertyValue numberFormatPropertyValue ) return numberFormatPropertyValue.NumberFormatValue;

        if( resolvedPropertyValue.Value is ForceDateNumberFormat forceDateNumberFormat ) return new ForceDateNumberFormatValue(forceDateNumberFormat.DateFormat);
        if( resolvedPropertyValue.Value is ProxyNumberFormat proxyNumberFormat ) return new ActualNumberFormatValue(proxyNumberFormat.NumberFormat);
        
        throw new NotSupportedException($"Unknown {nameof(INumberFormat)} type: [{resolvedPropertyValue.Value.GetType()}]");
    }
}
