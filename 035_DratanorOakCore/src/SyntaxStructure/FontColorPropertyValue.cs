/*
 * Wraps an IFontColorValue so it can serve as a color property value; resolving and validating
 * both forward to the wrapped value.
 */
using Dratanor.Elements;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class FontColorPropertyValue
   : ISyntaxPropertyValidationValue<Color>
{
   public FontColorPropertyValue(
      IFontColorValue fontColorValue)
   {
      FontColorValue = fontColorValue;
   }

   public IFontColorValue FontColorValue { get; }

   public ITraceableValue<Color> ResolveValue(
      ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<Color> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      // The node path comes from the chained resolver itself, and the resolver is passed along
      // too, so any fallback is left to the inner value.
      return FontColorValue.Resolve(chainedProperty.Path, chainedProperty, ambientContext, properties, calculations);
   }

   public bool Validate(ISyntaxAmbientContext ambientContext) => FontColorValue.Validate(ambientContext);
}
