/*
 * Plot-level annotation for categorical plots. The main constructor rejects the stacked-column and
 * bar kinds, then null-checks the producer and value-axis settings and stores the rest as given.
 * The shorter constructor forwards to it with empty attributes, so the same checks apply. Owner
 * and Producer both read the one stored producer.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class PlotSyntaxAnnotation : 
    ICategoricalPlotSyntaxAnnotation
{
    private readonly PlotDefinitionProducer _producer;

    /// <inheritdoc/>
    public PlotSyntaxAnnotation(
        PlotDefinitionProducer producer,
        PlotKind plotKind,
        ChartDirection chartDirection,
        ValueAxisConfiguration valueAxisConfiguration,
        ImmutableDictionary<string, object> attributes,
        PlotConfiguration plotConfiguration)
    {
        // The kind check runs before any null check, so passing PlotKind.Bar with a null producer
        // throws NotSupportedException, not ArgumentNullException.
        if (plotKind == PlotKind.StackedColumn || plotKind == PlotKind.Bar)
        {
            throw new NotSupportedException($"{PlotKind.StackedColumn} and {PlotKind.Bar} is not supported.");
        }

        _producer = producer ?? throw new ArgumentNullException(nameof(producer));
        PlotKind = plotKind;
        ChartDirection = chartDirection;
        // Checked after the producer, so when both are null the producer is the one reported.
        ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
        // Attributes and plot configuration are stored without null checks.
        Attributes = attributes;
        PlotConfiguration = plotConfiguration;
    }

    /// <summary>
    /// Supplies an empty attribute dictionary and forwards every other argument unchanged.
    /// </summary>
    public PlotSyntaxAnnotation(
        PlotDefinitionProducer producer,
        PlotKind plotKind,
        ChartDirection chartDirection,
        ValueAxisConfiguration valueAxisConfiguration,
        PlotConfiguration plotConfiguration) : this(
            producer,
            plotKind,
            chartDirection,
            valueAxisConfiguration,
            ImmutableDictionary<string, object>.Empty,
            plotConfiguration)
    { }

    /// <inheritdoc/>
    public PlotDefinitionProducer Owner => _producer;

    /// <inheritdoc/>
    public ImmutableDictionary<string, object> Attributes { get; }

    /// <inheritdoc/>
    public ValueAxisConfiguration ValueAxisConfiguration { get; }

    /// <inheritdoc/>
    public Thickness Margin { get; }

    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer => _producer;

    /// <inheritdoc/>
    public PlotConfiguration PlotConfiguration { get; }

    /// <inheritdoc/>
    public PlotKind PlotKind { get; }

    /// <inheritdoc/>
    public ChartDirection ChartDirection { get; }

    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled { get; } = false;
}
