/*
 * Holds the horizontal vectors of a categorical plot together with their value axis key, space
 * definition, producer and confidence flag. It exposes the vectors through the IPlot views by
 * upcasting the immutable array. Merge builds a new plot from two horizontal plots on the same
 * value axis and leaves both inputs unchanged.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using System;
    using System.Collections.Immutable;

    public sealed class PlotHorizontal : IPlot<CategoricalPlotSpaceDefinition>
    {
        private readonly ImmutableArray<PlotVectorHorizontal> _vectors;

        public PlotHorizontal(ValueAxisKey valueAxisKey, ImmutableArray<PlotVectorHorizontal> vectors, CategoricalPlotSpaceDefinition spaceDefinition, PlotDefinitionProducer contextOwner, bool useConfidence)
        {
            ValueAxisKey = valueAxisKey;
            _vectors = vectors;
            SpaceDefinition = spaceDefinition;
            // The producer is required, but the space definition is stored as given.
            Producer = contextOwner ?? throw new ArgumentNullException(nameof(contextOwner));
            UseConfidence = useConfidence;
        }

        ImmutableArray<IPlotVector> IPlot.PlotVectors => ImmutableArray<IPlotVector>.CastUp(_vectors);

        IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

        ImmutableArray<IPlotVector<CategoricalPlotSpaceDefinition>> IPlot<CategoricalPlotSpaceDefinition>.SpaceVectors => ImmutableArray<IPlotVector<CategoricalPlotSpaceDefinition>>.CastUp(_vectors);

        [Obsolete]
        public PlotDefinitionProducer Producer
        {
            get;
        }

        public CategoricalPlotSpaceDefinition SpaceDefinition
        {
            get;
        }

        public bool UseConfidence
        {
            get;
        }

        public ValueAxisKey ValueAxisKey
        {
            get;
        }

        public ImmutableArray<PlotVectorHorizontal> Vectors => _vectors;

        /// <summary>
        /// Throws NotSupportedException for anything that is not a PlotHorizontal, and
        /// InvalidOperationException when the value axis keys differ.
        /// </summary>
        public IPlot Merge(IPlot plot)
        {
            if (!(plot is PlotHorizontal other))
            {
                throw new NotSupportedException();
            }

            if (ValueAxisKey != other.ValueAxisKey)
            {
                throw new InvalidOperationException();
            }

            // The result keeps this plot's space definition, producer and UseConfidence, and lists
            // this plot's vectors before the other plot's.
            return new PlotHorizontal(ValueAxisKey, Vectors.AddRange(other.Vectors), SpaceDefinition, Producer, UseConfidence);
        }
    }
}
