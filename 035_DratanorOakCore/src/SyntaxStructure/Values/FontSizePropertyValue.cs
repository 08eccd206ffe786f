/*
 * Resolves a font size (a double) by handing the chained resolver's path, the resolver itself, the
 * ambient context and the calculations to the wrapped IFontSizeValue, and returning its traceable
 * result unchanged.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values
{
    public sealed class FontSizePropertyValue : ISyntaxPropertyValue<double>
    {
        public FontSizePropertyValue(IFontSizeValue fontSizeValue)
        {
            FontSizeValue = fontSizeValue;
        }

        public IFontSizeValue FontSizeValue { get; }

        public ITraceableValue<double> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            return FontSizeValue.Resolve(chainedProperty.Path, chainedProperty, ambientContext, calculations);
        }
    }
}
