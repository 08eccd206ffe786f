namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

/// <summary>
/// Represents a syntax node annotation containing information about a flexible waterfall plot.
/// </summary>
public sealed class WaterfallFlexPlotSyntaxAnnotation : IWaterfallPlotSyntaxAnnotation
{
    /// <summary>
    /// One field backs both Owner and Producer, so the two always return the same instance. Owner
    /// keeps the concrete PlotDefinitionProducer type and Producer exposes only the interface view.
    /// </summary>
    private readonly PlotDefinitionProducer _producer;

    /// <summary>
    /// Initializes a new instance of the <see cref="WaterfallFlexPlotSyntaxAnnotation"/> class with default attributes.
    /// </summary>
    /// <param name="producer">The producer that utilizes the plot syntax node.</param>
    /// <param name="chartDirection">A chart direction associated with the plot group.</param>
    /// <param name="flowDirection">An optional chart flow direction associated with the plot.</param>
    /// <param name="valueAxisConfiguration">The value axis configuration.</param>
    /// <param name="plotConfiguration">The plot configuration.</param>
    public WaterfallFlexPlotSyntaxAnnotation(
        PlotDefinitionProducer producer,
        ChartDirection chartDirection,
        ChartFlowDirection? flowDirection,
        ValueAxisConfiguration valueAxisConfiguration,
        PlotConfiguration plotConfiguration)
        : this(
            producer,
            chartDirection,
            flowDirection,
            valueAxisConfiguration,
            plotConfiguration,
            ImmutableDictionary<string, object>.Empty)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WaterfallFlexPlotSyntaxAnnotation"/> class.
    /// </summary>
    /// <param name="producer">The producer that utilizes the plot syntax node.</param>
    /// <param name="chartDirection">A chart direction associated with the plot group.</param>
    /// <param name="flowDirection">An optional chart flow direction associated with the plot.</param>
    /// <param name="valueAxisConfiguration">The value axis configuration.</param>
    /// <param name="plotConfiguration">The plot configuration.</param>
    /// <param name="attributes">The plot rendering attributes.</param>
    public WaterfallFlexPlotSyntaxAnnotation(
        PlotDefinitionProducer producer,
        ChartDirection chartDirection,
        ChartFlowDirection? flowDirection,
        ValueAxisConfiguration valueAxisConfiguration,
        PlotConfiguration plotConfiguration,
        ImmutableDictionary<string, object> attributes)
    {
        // The producer is stored as passed, with no null check here, unlike the other annotations
        // in this namespace. A null producer surfaces only when Owner or Producer is read.
        _producer = producer;
        ChartDirection = chartDirection;
        FlowDirection = flowDirection;
        ValueAxisConfiguration = valueAxisConfiguration;
        // The shorter constructor passes ImmutableDictionary.Empty, so instances built that way
        // start with no attributes. Because the dictionary is immutable, later changes produce new
        // dictionaries and never alter this annotation.
        Attributes = attributes;
        // ShowGridLines and IsFilled are never assigned in either constructor, so both always read
        // false for this plot kind.
        PlotConfiguration = plotConfiguration;
    }

    /// <inheritdoc />
    public ImmutableDictionary<string, object> Attributes { get; }

    /// <inheritdoc />
    public ChartDirection ChartDirection { get; }

    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Graphics;

    /// <inheritdoc />
    public ChartFlowDirection? FlowDirection { get; }

    /// <inheritdoc />
    public bool IsFilled { get; }

    /// <inheritdoc />
    public PlotDefinitionProducer Owner => _producer;

    /// <inheritdoc />
    public PlotConfiguration PlotConfiguration { get; }

    /// <inheritdoc />
    public PlotKind PlotKind => PlotKind.WaterfallFlex;

    /// <inheritdoc />
    public ISyntaxNodeProducer Producer => _producer;

    /// <inheritdoc />
    public bool ShowGridLines { get; }

    /// <inheritdoc />
    public ValueAxisConfiguration ValueAxisConfiguration { get; }
}
