/*
 * Holds the fixed settings of a 100%-stacked plot annotation: plot kind, chart direction, value
 * axis, attributes and plot configuration, all set once in the constructor. The main constructor
 * checks the plot kind and rejects a null producer or value axis configuration, while attributes
 * and plot configuration are stored as given. The shorter overload passes an empty attribute
 * dictionary.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class Stacked100PlotSyntaxAnnotation : IStackedPlotSyntaxAnnotation
{
    public Stacked100PlotSyntaxAnnotation(PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, ValueAxisConfiguration valueAxisConfiguration, ImmutableDictionary<string, object> attributes, PlotConfiguration plotConfiguration)
    {
        // Only Stacked100Column, Stacked100Bar, Stacked100AreaPlot and Mekko100 pass; any other
        // kind throws NotSupportedException before any property is set.
        if (plotKind is not (PlotKind.Stacked100Column or PlotKind.Stacked100Bar or PlotKind.Stacked100AreaPlot or PlotKind.Mekko100))
            throw new NotSupportedException($"Only {PlotKind.Stacked100Column}, {PlotKind.Stacked100Bar}, " +
                                            $"and {PlotKind.Stacked100AreaPlot} is supported.");

        _producer = producer ?? throw new ArgumentNullException(nameof(producer));
        PlotKind = plotKind;
        ChartDirection = chartDirection;
        ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
        Attributes = attributes;
        PlotConfiguration = plotConfiguration;
    }

    public Stacked100PlotSyntaxAnnotation(PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection,
        ValueAxisConfiguration valueAxisConfiguration, PlotConfiguration plotConfiguration) :
        this(producer, plotKind, chartDirection, valueAxisConfiguration, ImmutableDictionary<string, object>.Empty, plotConfiguration)
    {
    }

    public ImmutableDictionary<string, object> Attributes { get; }

    public ChartDirection ChartDirection { get; }

    /// <summary>
    /// Always Graphics, whatever the plot kind or configuration.
    /// </summary>
    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled { get; }

    /// <summary>
    /// Owner and Producer both return this same producer instance, once as PlotDefinitionProducer
    /// and once as ISyntaxNodeProducer.
    /// </summary>
    public PlotDefinitionProducer Owner => _producer;
    private readonly PlotDefinitionProducer _producer;

    public PlotConfiguration PlotConfiguration { get; }

    public PlotKind PlotKind { get; }

    public ISyntaxNodeProducer Producer => _producer;

    public ValueAxisConfiguration ValueAxisConfiguration { get; }
}
