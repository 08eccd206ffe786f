/*
 * An immutable auxiliary syntax annotation for a value jump between two categories in a stacked
 * layout. Besides its producer, plot group annotation and category keys, it acts as an
 * IDataContainer. Its data pointer is always the shared sum-of-series pointer, so consumers read
 * stacked totals rather than a single series.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    /// <summary>
    /// Implementing IDataContainer exposes DataPointer to code that resolves data for containers.
    /// </summary>
    public sealed class StackedValueJumpSyntaxAnnotation : IAuxiliarySyntaxAnnotation, IDataContainer
    {
        public StackedValueJumpSyntaxAnnotation(
            ModifierAuxiliaryOwner producer,
            IPlotSyntaxAnnotation plotGroupAnnotation,
            StructureDimensionKey fromCategory,
            StructureDimensionKey toCategory)
        {
            Producer = producer ?? throw new System.ArgumentNullException(nameof(producer));
            PlotGroupAnnotation = plotGroupAnnotation ?? throw new System.ArgumentNullException(nameof(plotGroupAnnotation));

            AuxiliaryKey = producer.AuxiliaryKey;
            FromCategory = fromCategory;
            ToCategory = toCategory;

            // Every instance shares SumSeriesDataPointer.Instance, and the constructor offers no
            // way to pass another pointer.
            DataPointer = SumSeriesDataPointer.Instance;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }

        public IDataPointer DataPointer { get; }

        public Filtering.FilterDomain Domain => Filtering.FilterDomain.Graphics;

        public StructureDimensionKey FromCategory { get; }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool IsFilled { get; } = true;

        public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }

        public SyntaxStructure.ISyntaxNodeProducer Producer { get; }

        public StructureDimensionKey ToCategory { get; }
    }
}
