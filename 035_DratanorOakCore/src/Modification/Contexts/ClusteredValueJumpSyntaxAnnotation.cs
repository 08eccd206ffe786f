/*
 * An immutable auxiliary syntax annotation for a value jump between two points in a clustered
 * layout. Each end is given by a category key and a series key, and the annotation is tied to its
 * producer and plot group annotation. It belongs to both the graphics and the text filter domains.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ClusteredValueJumpSyntaxAnnotation : IAuxiliarySyntaxAnnotation
    {
        /// <summary>
        /// Only the producer and plot group annotation are null-checked. The category and series
        /// keys are stored as given.
        /// </summary>
        public ClusteredValueJumpSyntaxAnnotation(
            ModifierAuxiliaryOwner producer,
            IPlotSyntaxAnnotation plotGroupAnnotation,
            StructureDimensionKey fromCategory,
            StructureDimensionKey toCategory,
            ValueSourceItemKey fromSeries,
            ValueSourceItemKey toSeries)
        {
            Producer = producer ?? throw new System.ArgumentNullException(nameof(producer));

            PlotGroupAnnotation = plotGroupAnnotation ?? throw new System.ArgumentNullException(nameof(plotGroupAnnotation));

            FromCategory = fromCategory;
            ToCategory = toCategory;

            // The auxiliary key is read from the producer, so both always carry the same key.
            AuxiliaryKey = producer.AuxiliaryKey;
            FromSeries = fromSeries;
            ToSeries = toSeries;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }

        /// <summary>
        /// The flags are combined with a bitwise OR, so filters on either graphics or text include
        /// this annotation.
        /// </summary>
        public Filtering.FilterDomain Domain
            => Filtering.FilterDomain.Graphics | Filtering.FilterDomain.Text;

        public StructureDimensionKey FromCategory { get; }

        public ValueSourceItemKey FromSeries { get; }

        /// <summary>
        /// Fixed to true for every instance.
        /// </summary>
        public bool IsFilled { get; } = true;

        public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }

        public SyntaxStructure.ISyntaxNodeProducer Producer { get; }

        public StructureDimensionKey ToCategory { get; }

        public ValueSourceItemKey ToSeries { get; }
    }
}
