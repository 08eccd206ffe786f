/*
 * Exposes an IFontStyleValue as a syntax property value for FontStyle. Resolution passes the
 * chained resolver's path, the resolver, the ambient context and the calculation results to that
 * value, and returns its traceable result as is.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values
{
    public sealed class FontStylePropertyValue : ISyntaxPropertyValue<Library.Serializable.Typography.FontStyle>
    {
        public FontStylePropertyValue(IFontStyleValue fontStyleValue)
        {
            FontStyleValue = fontStyleValue;
        }

        public IFontStyleValue FontStyleValue { get; }

        public ITraceableValue<Library.Serializable.Typography.FontStyle> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Library.Serializable.Typography.FontStyle> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            return FontStyleValue.Resolve(chainedProperty.Path, chainedProperty, ambientContext, calculations);
        }
    }
}
