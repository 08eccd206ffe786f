/*
 * Carries the plot-level settings of a waterfall chart syntax node: chart direction, optional flow
 * direction, value and category axis configuration, the dimensions forced to base, and free-form
 * attributes. There are two constructors. The shorter one chains to the longer one with an empty
 * attribute dictionary. The longer one rejects any PlotKind other than Waterfall and requires a
 * non-null producer and non-null axis configurations. The producer is kept with its concrete
 * PlotDefinitionProducer type, so it can be exposed both as Owner and as a plain
 * ISyntaxNodeProducer.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class WaterfallPlotSyntaxAnnotation :
        ISyntaxNodeAnnotation,
        IWaterfallPlotSyntaxAnnotation
    {
        /// <summary>
        /// Single backing store for both Owner and Producer, so the two always return the same
        /// object.
        /// </summary>
        private readonly PlotDefinitionProducer _producer;

        public WaterfallPlotSyntaxAnnotation(
            PlotDefinitionProducer producer,
            PlotKind plotKind,
            ChartDirection chartDirection,
            ChartFlowDirection? flowDirection,
            ValueAxisConfiguration valueAxisConfiguration,
            ICategoryAxisConfiguration categoryAxisConfiguration,
            ImmutableHashSet<StructureDimensionKey> forceToBase) :
            this(producer,
                plotKind,
                chartDirection,
                flowDirection,
                valueAxisConfiguration,
                categoryAxisConfiguration,
                forceToBase,
                ImmutableDictionary<string, object>.Empty)
        {
        }

        public WaterfallPlotSyntaxAnnotation(
            PlotDefinitionProducer producer,
            PlotKind plotKind,
            ChartDirection chartDirection,
            ChartFlowDirection? flowDirection,
            ValueAxisConfiguration valueAxisConfiguration,
            ICategoryAxisConfiguration categoryAxisConfiguration,
            ImmutableHashSet<StructureDimensionKey> forceToBase,
            ImmutableDictionary<string, object> attributes)
        {
            // This check runs before any field is assigned. Passing any other PlotKind throws
            // NotSupportedException, and no partly built object results.
            if (plotKind != PlotKind.Waterfall)
            {
                throw new NotSupportedException($"Only {PlotKind.Waterfall} is supported.");
            }

            // The producer, the value axis configuration and the category axis configuration are
            // null-checked in that order. The first null among them decides which parameter name
            // the ArgumentNullException reports.
            _producer = producer ?? throw new ArgumentNullException(nameof(producer));
            PlotKind = plotKind;
            ChartDirection = chartDirection;
            FlowDirection = flowDirection;
            ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
            CategoryAxisConfiguration = categoryAxisConfiguration ?? throw new ArgumentNullException(nameof(categoryAxisConfiguration));
            ForceToBase = forceToBase;
            Attributes = attributes;
        }

        public ImmutableDictionary<string, object> Attributes { get; }
        public ICategoryAxisConfiguration CategoryAxisConfiguration { get; }
        public ChartDirection ChartDirection { get; }
        public FilterDomain Domain => FilterDomain.Graphics;
        public ChartFlowDirection? FlowDirection { get; }
        public ImmutableHashSet<StructureDimensionKey> ForceToBase { get; }
        /// <summary>
        /// IsFilled and ShowGridLines are never assigned, so both read false.
        /// </summary>
        public bool IsFilled { get; }
        public PlotDefinitionProducer Owner => _producer;
        public PlotKind PlotKind { get; }
        public ISyntaxNodeProducer Producer => _producer;
        public bool ShowGridLines { get; }
        public ValueAxisConfiguration ValueAxisConfiguration { get; }
    }
}
