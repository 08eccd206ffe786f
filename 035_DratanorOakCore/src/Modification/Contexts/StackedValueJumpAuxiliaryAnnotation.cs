/*
 * Marks a filled auxiliary graphics node, created under a modifier's auxiliary key, that spans
 * from one category to another in a given chart direction. Its data pointer is always the shared
 * SumSeriesDataPointer instance rather than a caller-supplied one, so every instance refers to the
 * same pointer object.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class StackedValueJumpAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
	{
		public StackedValueJumpAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, ChartDirection chartDirection)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			AuxiliaryKey = auxiliaryKey;
			FromCategory = fromCategory;
			ToCategory = toCategory;
			ChartDirection = chartDirection;

			// Set here rather than passed in, so callers cannot point this annotation at other
			// data.
			DataPointer = SumSeriesDataPointer.Instance;
		}

		public ModifierAuxiliaryKey AuxiliaryKey { get; }
		public ChartDirection ChartDirection { get; }
		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public StructureDimensionKey FromCategory { get; }
		public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }
		public ISyntaxNodeProducer Producer { get; }
		public StructureDimensionKey ToCategory { get; }

		public bool IsFilled { get; } = true;
	}
}
