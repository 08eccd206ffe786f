/*
 * Holds a font family key together with its origin. ResolveValue looks the key up in the ambient
 * context and wraps the family with the origin, while Validate checks the same key without
 * resolving it.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class FontFamilyPropertyValue : ISyntaxPropertyValidationValue<ImmutableFontFamily>
	{
		private readonly FontFamilyKey _fontKey;
		private readonly PropertyOrigin _origin;

		public FontFamilyPropertyValue(FontFamilyKey fontKey, PropertyOrigin origin)
		{
			_fontKey = fontKey;
			_origin = origin;
		}

		/// <summary>
		/// The chained value, properties and calculations are not consulted; the result comes from
		/// the key alone.
		/// </summary>
		public ITraceableValue<ImmutableFontFamily> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ImmutableFontFamily> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return new TraceableValue<ImmutableFontFamily>(ambientContext.ResolveExternalReference<FontFamilyKey, ImmutableFontFamily>(_fontKey), _origin);
		}

		public bool Validate(ISyntaxAmbientContext ambientContext)
		{
			return ambientContext.ValidateExternalReference<FontFamilyKey, ImmutableFontFamily>(_fontKey);
		}
	}
}
