/*
 * Holds a pie plot: an immutable list of single-space vectors, with their space definition, the
 * producer the plot's key comes from, and pie rotation data. It exposes the same vectors through
 * the non-generic and single-space plot interfaces, and it refuses to merge.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class PiePlot : IPlot<SingleSpaceDefinition, SingleSpaceVector>
{
    public PiePlot(
        ImmutableArray<SingleSpaceVector> vectors,
        SingleSpaceDefinition spaceDefinition,
        Modification.PlotDefinitionProducer producer,
        PieRotationData rotationData)
    {
        Vectors = vectors;
        SpaceDefinition = spaceDefinition;
        Producer = producer;
        RotationData = rotationData;
    }

    /// <summary>
    /// Both interface views wrap the one Vectors array, so they never disagree with it.
    /// </summary>
    ImmutableArray<IPlotVector> IPlot.PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

    IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

    ImmutableArray<IPlotVector<SingleSpaceDefinition>> IPlot<SingleSpaceDefinition>.SpaceVectors => ImmutableArray<IPlotVector<SingleSpaceDefinition>>.CastUp(Vectors);

    public PlotDefinitionKey PlotDefinitionKey => Producer.PlotDefinitionKey;

    public PlotDefinitionProducer Producer { get; }

    public PieRotationData RotationData { get; }

    public SingleSpaceDefinition SpaceDefinition { get; }

    public ImmutableArray<SingleSpaceVector> Vectors { get; }

    /// <summary>
    /// A pie stands alone; like scatter plots it merges with no other plot.
    /// </summary>
    public IPlot Merge(IPlot plot)
    {
        // Every call throws NotSupportedException, so callers must not try to merge a pie plot
        // with anything.
        throw new NotSupportedException();
    }
}
