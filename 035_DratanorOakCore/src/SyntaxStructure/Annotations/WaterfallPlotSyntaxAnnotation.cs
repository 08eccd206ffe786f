/*
 * Describes a whole waterfall plot as an annotation: the plot definition that produced it, chart
 * and flow direction, value axis settings, the dimensions forced to base, free-form attributes and
 * plot configuration. The first constructor validates and stores these values. The second
 * constructor only supplies an empty attribute dictionary and delegates to the first. The one
 * stored producer is exposed twice: as Owner with its concrete PlotDefinitionProducer type, and as
 * Producer through ISyntaxNodeProducer.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	public sealed class WaterfallPlotSyntaxAnnotation : IWaterfallPlotSyntaxAnnotation
	{
		private readonly PlotDefinitionProducer _producer;

		public WaterfallPlotSyntaxAnnotation(
			PlotDefinitionProducer producer,
			PlotKind plotKind,
			ChartDirection chartDirection,
			ChartFlowDirection? flowDirection,
			ValueAxisConfiguration valueAxisConfiguration,
			ImmutableHashSet<StructureDimensionKey> forceToBase,
			ImmutableDictionary<String, Object> attributes,
			PlotConfiguration plotConfiguration)
		{
			// The plot kind is checked before any other argument. Any kind except Waterfall throws
			// NotSupportedException, even when the producer is also null. So PlotKind always reads
			// Waterfall.
			if (plotKind != PlotKind.Waterfall)
			{
				throw new NotSupportedException($"Only {PlotKind.Waterfall} is supported.");
			}

			// Producer and value axis configuration are required and throw ArgumentNullException
			// when null. Flow direction may be null by its type, and the remaining arguments are
			// stored unchecked.
			_producer = producer ?? throw new ArgumentNullException(nameof(producer));
			PlotKind = plotKind;
			ChartDirection = chartDirection;
			FlowDirection = flowDirection;
			ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
			ForceToBase = forceToBase;
			Attributes = attributes;
			PlotConfiguration = plotConfiguration;
		}

		public WaterfallPlotSyntaxAnnotation(
			PlotDefinitionProducer producer,
			PlotKind plotKind,
			ChartDirection chartDirection,
			ChartFlowDirection? flowDirection,
			ValueAxisConfiguration valueAxisConfiguration,
			ImmutableHashSet<StructureDimensionKey> forceToBase,
			PlotConfiguration plotConfiguration) : this(producer, plotKind, chartDirection, flowDirection, valueAxisConfiguration, forceToBase, ImmutableDictionary<String, Object>.Empty, plotConfiguration) { }


		public ChartDirection ChartDirection { get; }

		public Boolean ShowGridLines { get; }

		public ValueAxisConfiguration ValueAxisConfiguration { get; }

		public ChartFlowDirection? FlowDirection { get; }

		public ImmutableHashSet<StructureDimensionKey> ForceToBase { get; }

		public ImmutableDictionary<String, Object> Attributes { get; }

		public PlotConfiguration PlotConfiguration { get; }

		public FilterDomain Domain => FilterDomain.Graphics;

		public Boolean IsFilled { get; }

		#region IWaterfallPlotSyntaxAnnotation

		public PlotDefinitionProducer Owner => _producer;

		#endregion IWaterfallPlotSyntaxAnnotation

		#region ICategoricalPlotSyntaxAnnotation

		public PlotKind PlotKind { get; }

		#endregion ICategoricalPlotSyntaxAnnotation

		#region IPlotSyntaxAnnotation

		public ISyntaxNodeProducer Producer => _producer;

		#endregion IPlotSyntaxAnnotation
	}
}
