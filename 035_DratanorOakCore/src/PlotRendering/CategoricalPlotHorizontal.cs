/*
 * Holds a horizontal categorical plot: its value axis key, horizontal vectors, space definition,
 * producing owner and confidence flag. The typed vector array is also exposed under the interface
 * types through CastUp. Merge combines two such plots only when they share a value axis.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class CategoricalPlotHorizontal(ValueAxisKey valueAxisKey, ImmutableArray<PlotVectorHorizontal> vectors, CategoricalPlotSpaceDefinition spaceDefinition, PlotDefinitionProducer contextOwner, bool useConfidence) : IPlot<CategoricalPlotSpaceDefinition, PlotVectorHorizontal>, ICategoricalPlot
{
    private PlotDefinitionProducer _producer { get; } = contextOwner;

    IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

    /// <summary>
    /// Read from the producer on every access rather than stored on this plot.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey => _producer.PlotDefinitionKey;

    public ImmutableArray<IPlotVector> PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

    public CategoricalPlotSpaceDefinition SpaceDefinition { get; } = spaceDefinition;

    public ImmutableArray<IPlotVector<CategoricalPlotSpaceDefinition>> SpaceVectors => ImmutableArray<IPlotVector<CategoricalPlotSpaceDefinition>>.CastUp(Vectors);

    public bool UseConfidence { get; } = useConfidence;

    public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;

    public ImmutableArray<PlotVectorHorizontal> Vectors { get; } = vectors;

    public IPlot Merge(IPlot plot)
    {
        // Any other plot type, and also null, throws NotSupportedException.
        if (plot is not CategoricalPlotHorizontal categoricalPlot)
            throw new NotSupportedException();
        
        if (ValueAxisKey != categoricalPlot.ValueAxisKey)
            throw new InvalidOperationException();
        
        // The result keeps this plot's space definition, producer and confidence flag, and the
        // other plot's vectors are appended after this plot's own.
        return new CategoricalPlotHorizontal(ValueAxisKey, Vectors.AddRange(categoricalPlot.Vectors), SpaceDefinition, _producer, UseConfidence);
    }
}
