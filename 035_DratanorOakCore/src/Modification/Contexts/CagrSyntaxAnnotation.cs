/*
 * An immutable auxiliary syntax annotation that links a modifier's producer to a plot group
 * annotation and to a range of two categories. It reports the graphics filter domain and is always
 * filled.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class CagrSyntaxAnnotation : IAuxiliarySyntaxAnnotation
    {
        /// <summary>
        /// Producer and plot group annotation throw when null. The two category keys are stored as
        /// given.
        /// </summary>
        public CagrSyntaxAnnotation(
            ModifierAuxiliaryOwner producer,
            IPlotSyntaxAnnotation plotGroupAnnotation,
            StructureDimensionKey fromCategory,
            StructureDimensionKey toCategory)
        {
            Producer = producer ?? throw new System.ArgumentNullException(nameof(producer));

            PlotGroupAnnotation = plotGroupAnnotation ?? throw new System.ArgumentNullException(nameof(plotGroupAnnotation));

            // The auxiliary key comes from the producer, so it cannot disagree with the producer's
            // own key.
            AuxiliaryKey = producer.AuxiliaryKey;
            FromCategory = fromCategory;
            ToCategory = toCategory;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }

        /// <summary>
        /// Graphics only, so a filter on text does not match this annotation.
        /// </summary>
        public Filtering.FilterDomain Domain => Filtering.FilterDomain.Graphics;

        public StructureDimensionKey FromCategory { get; }

        /// <summary>
        /// Set at initialization and never changed, so every instance reports itself as filled.
        /// </summary>
        public bool IsFilled { get; } = true;

        public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }

        public SyntaxStructure.ISyntaxNodeProducer Producer { get; }

        public StructureDimensionKey ToCategory { get; }
    }
}
