/*
 * Plot-level annotation for radar charts, carrying value-axis and category-axis settings, a plot
 * configuration, and radar options: start angle steps, empty-value handling, inversion, value-axis
 * label mode and normalization. Producer and both axis configurations are null-checked at
 * construction, and the other values are stored as given. Attributes are always empty, and
 * Producer returns the same object as Owner.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// normalize is optional and defaults to false, so callers that omit it get Normalize false.
/// </summary>
public sealed class RadarPlotSyntaxAnnotation(
    PlotDefinitionProducer producer,
    PlotKind plotKind,
    ChartDirection chartDirection,
    ValueAxisConfiguration valueAxisConfiguration,
    ICategoryAxisConfiguration categoryAxisConfiguration,
    PlotConfiguration plotConfiguration,
    int startAngleSteps,
    bool treatEmptyAsZero,
    bool inverted,
    RadarValueAxisLabelMode valueAxisLabelMode,
    bool normalize = false) :
        IPlotSyntaxAnnotation
{
    /// <inheritdoc/>
    public PlotDefinitionProducer Owner { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    /// <inheritdoc/>
    public ImmutableDictionary<string, object> Attributes { get; } = ImmutableDictionary<string, object>.Empty;

    /// <inheritdoc/>
    public ValueAxisConfiguration ValueAxisConfiguration { get; } = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));

    /// <summary>
    /// Checked after the value-axis configuration, so when both are null that one is reported
    /// first.
    /// </summary>
    public ICategoryAxisConfiguration CategoryAxisConfiguration { get; } = categoryAxisConfiguration ?? throw new ArgumentNullException(nameof(categoryAxisConfiguration));

    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer => Owner;

    /// <inheritdoc/>
    public PlotConfiguration PlotConfiguration { get; } = plotConfiguration;

    /// <summary>
    /// Stored without range checks, so any int, including negative values, is kept.
    /// </summary>
    public int StartAngleSteps { get; } = startAngleSteps;

    public bool TreatEmptyAsZero { get; } = treatEmptyAsZero;

    public bool Inverted { get; } = inverted;

    public RadarValueAxisLabelMode ValueAxisLabelMode { get; } = valueAxisLabelMode;

    public bool Normalize { get; } = normalize;

    /// <inheritdoc/>
    public PlotKind PlotKind { get; } = plotKind;

    /// <inheritdoc/>
    public ChartDirection ChartDirection { get; } = chartDirection;

    public Dratanor.Oak.Core.Filtering.FilterDomain Domain => Filtering.FilterDomain.Graphics;

    public bool IsFilled => false;
}
