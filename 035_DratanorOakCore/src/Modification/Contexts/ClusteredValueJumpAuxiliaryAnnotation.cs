/*
 * Auxiliary annotation with the same data as the clustered CAGR one: producer, auxiliary key, from
 * and to categories, from and to series, and chart direction. It differs in its filter domain,
 * which covers text as well as graphics. Only the producer is null-checked.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ClusteredValueJumpAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
	{
		public bool IsFilled { get; } = true;

		public ClusteredValueJumpAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, SeriesKey fromSeries, SeriesKey toSeries, ChartDirection chartDirection)
		{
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
		/// <summary>
		/// The bitwise OR places this annotation in both the Graphics and the Text domain, while
		/// both CAGR variants are Graphics only.
		/// </summary>
		public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;
		public StructureDimensionKey FromCategory { get; }
		public SeriesKey FromSeries { get; }
		public ISyntaxNodeProducer Producer { get; }
		public StructureDimensionKey ToCategory { get; }
		public SeriesKey ToSeries { get; }
	}
}
