/*
 * Holds an immutable scatter plot over a value space: its vectors, its space definition, an
 * optional size factor and the producer whose key identifies the plot definition. The explicit
 * interface members return the same Vectors array, upcast to the generic plot vector types.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ScatterPlot : IPlot<ValueSpaceDefinition, ValueSpaceVector>
{
    public ScatterPlot(ImmutableArray<ValueSpaceVector> vectors, ValueSpaceDefinition spaceDefinition,
        PlotDefinitionProducer producer, double? sizeFactor)
    {
        Vectors = vectors;
        SpaceDefinition = spaceDefinition;
        _producer = producer;
        // Null means no size factor was supplied; no argument is null-checked here.
        SizeFactor = sizeFactor;
    }

    private PlotDefinitionProducer _producer { get; }

    ImmutableArray<IPlotVector> IPlot.PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

    IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

    ImmutableArray<IPlotVector<ValueSpaceDefinition>> IPlot<ValueSpaceDefinition>.SpaceVectors =>
        ImmutableArray<IPlotVector<ValueSpaceDefinition>>.CastUp(Vectors);

    public PlotDefinitionKey PlotDefinitionKey => _producer.PlotDefinitionKey;

    public double? SizeFactor { get; }

    public ValueSpaceDefinition SpaceDefinition { get; }

    public ImmutableArray<ValueSpaceVector> Vectors { get; }

    public IPlot Merge(IPlot plot)
    {
        // Scatter plots cannot be merged; every call throws NotSupportedException.
        throw new NotSupportedException();
    }
}
