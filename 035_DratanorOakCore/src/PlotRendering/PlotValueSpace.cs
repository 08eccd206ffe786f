/*
 * Holds the vectors of a value-space plot with its space definition, producer and optional size
 * factor, and exposes the vectors through the generic and non-generic IPlot views by upcasting.
 * Unlike the categorical plots it cannot be merged: Merge always throws NotSupportedException.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Oak.Core.Modification;
    using System;
    using System.Collections.Immutable;

    public sealed class PlotValueSpace : IPlot<ValueSpaceDefinition, ValueSpaceVector>
    {
        /// <summary>
        /// No argument is checked for null here, and the producer is not marked obsolete as it is
        /// on the categorical plots.
        /// </summary>
        public PlotValueSpace(ImmutableArray<ValueSpaceVector> vectors, ValueSpaceDefinition spaceDefinition,
            PlotDefinitionProducer producer, double? sizeFactor)
        {
            Vectors = vectors;
            SpaceDefinition = spaceDefinition;
            Producer = producer;
            SizeFactor = sizeFactor;
        }

        ImmutableArray<IPlotVector> IPlot.PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

        IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

        ImmutableArray<IPlotVector<ValueSpaceDefinition>> IPlot<ValueSpaceDefinition>.SpaceVectors => ImmutableArray<IPlotVector<ValueSpaceDefinition>>.CastUp(Vectors);

        public PlotDefinitionProducer Producer
        {
            get;
        }

        /// <summary>
        /// Nullable, so callers must handle a plot built without a size factor.
        /// </summary>
        public double? SizeFactor
        {
            get;
        }

        public ValueSpaceDefinition SpaceDefinition
        {
            get;
        }

        public ImmutableArray<ValueSpaceVector> Vectors
        {
            get;
        }

        public IPlot Merge(IPlot plot) => throw new NotSupportedException();
    }
}
