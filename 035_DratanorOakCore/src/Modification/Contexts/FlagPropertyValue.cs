/*
 * Stores a flag key and the origin of the setting. ResolveValue resolves the key to a
 * FlagDefinition through the ambient context and tags the result with that origin so it can be
 * traced. Validate asks the same context whether the key resolves.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class FlagPropertyValue : ISyntaxPropertyValidationValue<FlagDefinition>
	{
		private readonly Key _flagKey;
		private readonly PropertyOrigin _origin;

		public FlagPropertyValue(Key flagKey, PropertyOrigin origin)
		{
			_flagKey = flagKey;
			_origin = origin;
		}

		/// <summary>
		/// Only the key and the ambient context are used here. The chained value, properties and
		/// calculations are ignored.
		/// </summary>
		private FlagDefinition ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<FlagDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return ambientContext.ResolveExternalReference<Key, FlagDefinition>(_flagKey);
		}

		public ITraceableValue<FlagDefinition> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<FlagDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return new TraceableValue<FlagDefinition>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
		}

		public bool Validate(ISyntaxAmbientContext ambientContext)
		{
			return ambientContext.ValidateExternalReference<Key, FlagDefinition>(_flagKey);
		}
	}
}
