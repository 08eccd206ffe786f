/*
 * Wraps an IFontWeightValue so it can serve as the FontWeight syntax property value. On resolution
 * it delegates entirely to the wrapped value, giving it the chained resolver's path and the
 * resolver for fallback, plus the ambient context and calculation results.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values
{
    public sealed class FontWeightPropertyValue : ISyntaxPropertyValue<Library.Serializable.Typography.FontWeight>
    {
        public FontWeightPropertyValue(IFontWeightValue fontWeightValue)
        {
            FontWeightValue = fontWeightValue;
        }

        public IFontWeightValue FontWeightValue { get; }

        public ITraceableValue<Library.Serializable.Typography.FontWeight> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Library.Serializable.Typography.FontWeight> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            return FontWeightValue.Resolve(chainedProperty.Path, chainedProperty, ambientContext, calculations);
        }
    }
}
