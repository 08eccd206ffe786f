/*
 * Keeps an icon key and the origin it came from. ResolveValue maps the key to an IconDefinition
 * through the ambient context's external references and pairs it with the origin. Validate reports
 * whether that key can be resolved.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class IconPropertyValue : ISyntaxPropertyValidationValue<IconDefinition>
	{
		private readonly Key _iconKey;
		private readonly PropertyOrigin _origin;

		public IconPropertyValue(Key iconKey, PropertyOrigin origin)
		{
			_iconKey = iconKey;
			_origin = origin;
		}

		/// <summary>
		/// Reads only the key, so the resolved icon never depends on chained, property or
		/// calculated inputs.
		/// </summary>
		private IconDefinition ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IconDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return ambientContext.ResolveExternalReference<Key, IconDefinition>(_iconKey);
		}

		public ITraceableValue<IconDefinition> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IconDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return new TraceableValue<IconDefinition>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
		}

		public bool Validate(ISyntaxAmbientContext ambientContext)
		{
			return ambientContext.ValidateExternalReference<Key, IconDefinition>(_iconKey);
		}
	}
}
