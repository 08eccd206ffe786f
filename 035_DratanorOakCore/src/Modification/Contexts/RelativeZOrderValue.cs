/*
 * Resolves a z-order as an offset from the parent node. It looks up the parent's resolved
 * ZOrderProperty, adds Offset, and tags the number with the origin given at construction.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class RelativeZOrderValue : ISyntaxPropertyValue<int>
	{
		readonly PropertyOrigin _origin;

		public RelativeZOrderValue(int offset, PropertyOrigin origin)
		{
			Offset = offset;
			_origin = origin;
		}

		public int Offset { get; }

		int ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<int> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			// For example, a parent z-order of 3 and an Offset of 2 give 5. A path with no parent
			// resolves to 0, and Offset is ignored.
			if (chainedProperty.Path.Parent.HasValue)
				return properties.ResolveValue<int, ZOrderProperty>(chainedProperty.Path.Parent.Value, ambientContext, calculations) + Offset;

			return 0;
		}

		public ITraceableValue<int> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<int> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return new TraceableValue<int>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
		}
	}
}
