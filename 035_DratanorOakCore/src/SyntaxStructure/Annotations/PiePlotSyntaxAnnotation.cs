/*
 * Plot-level annotation for pie charts that stores the producer, plot kind, direction, value-axis
 * settings and rotation data, checking the producer, the axis configuration and the rotation data
 * for null. Attributes and plot configuration are fixed to their empty values, and Producer
 * returns the same object as Owner. Any plot kind is accepted. The class is not sealed, so it may
 * be derived from.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// Base annotation for Pie Plotting information.
/// </summary>
public class PiePlotSyntaxAnnotation(
    PlotDefinitionProducer producer,
    PlotKind plotKind,
    ChartDirection chartDirection,
    ValueAxisConfiguration valueAxisConfiguration,
    PieRotationData rotationData) :
        IPlotSyntaxAnnotation
{
    /// <inheritdoc/>
    public PlotDefinitionProducer Owner { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    /// <inheritdoc/>
    public ImmutableDictionary<string, object> Attributes { get; } = ImmutableDictionary<string, object>.Empty;

    /// <inheritdoc/>
    public ValueAxisConfiguration ValueAxisConfiguration { get; } = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));

    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer => Owner;

    /// <inheritdoc/>
    public Dratanor.Oak.Core.Chart.PlotConfiguration PlotConfiguration { get; } = Dratanor.Oak.Core.Chart.PlotConfiguration.Empty;

    /// <inheritdoc/>
    public PlotKind PlotKind { get; } = plotKind;

    /// <inheritdoc/>
    public ChartDirection ChartDirection { get; } = chartDirection;

    public Dratanor.Oak.Core.Filtering.FilterDomain Domain => Filtering.FilterDomain.Graphics;

    public bool IsFilled => false;

    /// <summary>
    /// Initializers run in declaration order, so this check comes last: with a null producer or
    /// axis configuration, that error is thrown first.
    /// </summary>
    public PieRotationData RotationData { get; } = rotationData ?? throw new ArgumentNullException(nameof(rotationData));
}
