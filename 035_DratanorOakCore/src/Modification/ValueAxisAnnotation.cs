/*
 * Annotation for a value axis in both the Text and Graphics filter domains. It holds its producer,
 * which must be a PlotDefinitionProducer, an axis key, a separate logical axis key and the axis
 * position. Only the producer is null-checked.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class ValueAxisAnnotation : ISyntaxNodeAnnotation
	{
		public ValueAxisAnnotation(PlotDefinitionProducer producer, ValueAxisKey valueAxisKey, ValueAxisKey logicalValueAxisKey, Position position)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			ValueAxisKey = valueAxisKey;
			LogicalValueAxisKey = logicalValueAxisKey;
			Position = position;
		}

		public FilterDomain Domain => FilterDomain.Text | FilterDomain.Graphics;
		/// <summary>
		/// Never assigned, so this is always false.
		/// </summary>
		public bool IsFilled { get; }
		public ValueAxisKey LogicalValueAxisKey { get; }
		public Position Position { get; }
		public ISyntaxNodeProducer Producer { get; }
		public ValueAxisKey ValueAxisKey { get; }
	}
}
