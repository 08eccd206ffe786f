/*
 * Read-only plot for a single-space definition that stores the vectors, space definition and
 * producer exactly as passed in, with no checks.
 */
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering {
    public sealed class PlotSingleSpace : IPlot<SingleSpaceDefinition, SingleSpaceVector> {

        public PlotSingleSpace(ImmutableArray<SingleSpaceVector> vectors, SingleSpaceDefinition spaceDefinition, PlotDefinitionProducer producer) {
            Vectors = vectors;
            SpaceDefinition = spaceDefinition;
            Producer = producer;
        }

        /// <summary>
        /// The explicit interface views return the same vectors up-cast with ImmutableArray.CastUp
        /// to the general vector interfaces, so callers through IPlot or
        /// IPlot&lt;SingleSpaceDefinition&gt; see the same elements in the same order.
        /// </summary>
        ImmutableArray<IPlotVector> IPlot.PlotVectors {
            get {
                return ImmutableArray<IPlotVector>.CastUp(Vectors);
            }
        }

        IPlotSpaceDefinition IPlot.SpaceDefinition {
            get {
                return SpaceDefinition;
            }
        }

        ImmutableArray<IPlotVector<SingleSpaceDefinition>> IPlot<SingleSpaceDefinition>.SpaceVectors {
            get {
                return ImmutableArray<IPlotVector<SingleSpaceDefinition>>.CastUp(Vectors);
            }
        }

        public PlotDefinitionProducer Producer { get; }
        public SingleSpaceDefinition SpaceDefinition { get; }
        public ImmutableArray<SingleSpaceVector> Vectors { get; }
    }
}
