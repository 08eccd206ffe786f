/*
 * An immutable auxiliary syntax annotation that ties a connector to its producer and plot group
 * annotation, copying the auxiliary key from the producer. It belongs to the graphics filter
 * domain.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ConnectorSyntaxAnnotation : IAuxiliarySyntaxAnnotation
    {
        public ConnectorSyntaxAnnotation(
            ModifierAuxiliaryOwner producer,
            IPlotSyntaxAnnotation plotGroupAnnotation)
        {
            // Both references are required and throw when null.
            Producer = producer ?? throw new System.ArgumentNullException(nameof(producer));
            PlotGroupAnnotation = plotGroupAnnotation ?? throw new System.ArgumentNullException(nameof(plotGroupAnnotation));
            AuxiliaryKey = producer.AuxiliaryKey;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }

        public Filtering.FilterDomain Domain => Filtering.FilterDomain.Graphics;

        /// <summary>
        /// Never assigned, so it always keeps the default value false, unlike the filled
        /// annotations beside it.
        /// </summary>
        public bool IsFilled { get; }

        public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }

        public SyntaxStructure.ISyntaxNodeProducer Producer { get; }
    }
}
