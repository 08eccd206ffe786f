using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Represents the result of a plot definition
/// </summary>
/// <param name="plotDefinition">The plot definition</param>
/// <param name="series">The series of the plot definition.</param>
public sealed class PlotDefinitionResult(IPlotDefinition plotDefinition, ImmutableArray<ISeriesResult> series)
{
    /// <summary>
    /// Gets the key of the plot definition.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey => PlotDefinition.Key;

    /// <summary>
    /// Gets the plot definition.
    /// </summary>
    public IPlotDefinition PlotDefinition { get; } = plotDefinition;

    /// <summary>
    /// Gets series of the plot definition.
    /// </summary>
    public ImmutableArray<ISeriesResult> Series { get; } = series;
}
