/*
 * Graphics-domain auxiliary annotation that records a from and a to series key in addition to a
 * from and a to category, an auxiliary key and a chart direction. It is always filled, and unlike
 * CagrAuxiliaryAnnotation it has no PlotGroupAnnotation member.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ClusteredCagrAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
	{
		public bool IsFilled { get; } = true;

		public ClusteredCagrAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, SeriesKey fromSeries, SeriesKey toSeries, ChartDirection chartDirection)
		{
			// Only the producer is checked; the keys and direction are stored as given, so
			// endpoints are not compared or ordered here.
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			AuxiliaryKey = auxiliaryKey;
			FromCategory = fromCategory;
			ToCategory = toCategory;
			FromSeries = fromSeries;
			ToSeries = toSeries;
			ChartDirection = chartDirection;
		}

		public ModifierAuxiliaryKey AuxiliaryKey { get; }
		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public StructureDimensionKey FromCategory { get; }
		public SeriesKey FromSeries { get; }
		public ISyntaxNodeProducer Producer { get; }
		public StructureDimensionKey ToCategory { get; }
		public SeriesKey ToSeries { get; }
	}
}
