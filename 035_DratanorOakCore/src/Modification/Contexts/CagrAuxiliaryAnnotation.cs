/*
 * Graphics-domain auxiliary annotation that records a modifier auxiliary key, a from and a to
 * category and a chart direction alongside its producer. Only the producer is null-checked; the
 * keys and direction are stored as given, and the annotation is always filled.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class CagrAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
	{
		public bool IsFilled { get; } = true;

		public CagrAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, ChartDirection chartDirection)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			AuxiliaryKey = auxiliaryKey;
			FromCategory = fromCategory;
			ToCategory = toCategory;
			ChartDirection = chartDirection;
		}

		public ModifierAuxiliaryKey AuxiliaryKey { get; }
		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public StructureDimensionKey FromCategory { get; }
		/// <summary>
		/// No code in this type assigns it, so it stays null.
		/// </summary>
		public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }
		public ISyntaxNodeProducer Producer { get; }
		public StructureDimensionKey ToCategory { get; }
	}
}
