/*
 * Lets an IFontUnderlineValue act as a boolean syntax property. It forwards the chained path, the
 * chained resolver, the ambient context and the calculations to it, and returns whatever traceable
 * result it produces.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values
{
    public sealed class FontUnderlinePropertyValue : ISyntaxPropertyValue<bool>
    {
        public FontUnderlinePropertyValue(IFontUnderlineValue fontUnderlineValue)
        {
            FontUnderlineValue = fontUnderlineValue;
        }

        public IFontUnderlineValue FontUnderlineValue { get; }

        public ITraceableValue<bool> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<bool> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            return FontUnderlineValue.Resolve(chainedProperty.Path, chainedProperty, ambientContext, calculations);
        }
    }
}
