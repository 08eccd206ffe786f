/*
 * Holds a vertically oriented categorical plot built from a value-axis key, an array of vertical
 * vectors, a space definition, a confidence flag and the producer that supplies its definition
 * key. Both vector views upcast the same Vectors array. Merge returns a new plot and leaves both
 * inputs unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A <see cref="IPlot{T}" /> of categorical type in vertical orientation.
/// </summary>
public sealed class CategoricalPlotVertical(ValueAxisKey valueAxisKey, ImmutableArray<PlotVectorVertical> vectors, CategoricalPlotSpaceDefinition spaceDefinition, PlotDefinitionProducer contextOwner, bool useConfidence) : IPlot<CategoricalPlotSpaceDefinition, PlotVectorVertical>, ICategoricalPlot
{
    /// <summary>
    /// Used only to supply PlotDefinitionKey and to be handed unchanged to merged plots.
    /// </summary>
    private PlotDefinitionProducer _producer { get; } = contextOwner;

    /// <inheritdoc />
    IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

    /// <inheritdoc />
    public PlotDefinitionKey PlotDefinitionKey => _producer.PlotDefinitionKey;

    /// <inheritdoc />
    public ImmutableArray<IPlotVector> PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

    /// <inheritdoc />
    public CategoricalPlotSpaceDefinition SpaceDefinition { get; } = spaceDefinition;

    /// <inheritdoc />
    public ImmutableArray<IPlotVector<CategoricalPlotSpaceDefinition>> SpaceVectors => ImmutableArray<IPlotVector<CategoricalPlotSpaceDefinition>>.CastUp(Vectors);

    /// <inheritdoc />
    public bool UseConfidence { get; } = useConfidence;

    /// <inheritdoc />
    public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;

    /// <inheritdoc />
    public ImmutableArray<PlotVectorVertical> Vectors { get; } = vectors;

    /// <inheritdoc />
    public IPlot Merge(IPlot plot)
    {
        // Any other IPlot type, including null, throws NotSupportedException.
        if (plot is not CategoricalPlotVertical other)
        {
            throw new NotSupportedException();
        }

        // Plots on different value axes cannot be combined.
        if (ValueAxisKey != other.ValueAxisKey)
        {
            throw new InvalidOperationException();
        }

        // This plot's space definition, producer and confidence flag win over other's. Vectors are
        // appended in order, so merging 2 and 3 vectors gives 5 with this plot's first.
        return new CategoricalPlotVertical(ValueAxisKey, Vectors.AddRange(other.Vectors), SpaceDefinition, _producer, UseConfidence);
    }
}
