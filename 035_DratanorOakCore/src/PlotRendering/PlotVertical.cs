/*
 * Holds the vertical vectors of a categorical plot with their value axis key, space definition and
 * producer, and exposes them through the IPlot views by upcasting the immutable array. Merge
 * combines two vertical plots on the same value axis into a new plot and leaves both inputs
 * unchanged. It has no confidence flag, unlike the horizontal plot.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using System;
    using System.Collections.Immutable;

    public sealed class PlotVertical : IPlot<CategoricalPlotSpaceDefinition>
    {
        private readonly ImmutableArray<PlotVectorVertical> _vectors;

        public PlotVertical(ValueAxisKey valueAxisKey, ImmutableArray<PlotVectorVertical> vectors, CategoricalPlotSpaceDefinition spaceDefinition, PlotDefinitionProducer contextOwner)
        {
            ValueAxisKey = valueAxisKey;
            _vectors = vectors;
            // Both the space definition and the producer must be non-null; the vectors array is
            // stored as given.
            SpaceDefinition = spaceDefinition ?? throw new ArgumentNullException(nameof(spaceDefinition));
            Producer = contextOwner ?? throw new ArgumentNullException(nameof(contextOwner));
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

        public ValueAxisKey ValueAxisKey
        {
            get;
        }

        public ImmutableArray<PlotVectorVertical> Vectors => _vectors;

        /// <summary>
        /// Throws NotSupportedException for anything that is not a PlotVertical, and
        /// InvalidOperationException when the value axis keys differ.
        /// </summary>
        public IPlot Merge(IPlot plot)
        {
            if (!(plot is PlotVertical other))
            {
                throw new NotSupportedException();
            }

            if (ValueAxisKey != other.ValueAxisKey)
            {
                throw new InvalidOperationException();
            }

            // The result keeps this plot's space definition and producer, and lists this plot's
            // vectors before the other plot's.
            return new PlotVertical(ValueAxisKey, Vectors.AddRange(other.Vectors), SpaceDefinition, Producer);
        }
    }
}
