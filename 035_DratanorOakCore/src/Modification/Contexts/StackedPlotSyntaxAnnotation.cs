/*
 * Annotates a stacked plot node in the graphics domain with plot kind, chart direction, value and
 * category axis configurations and attributes. It mirrors PlotSyntaxAnnotation but accepts any
 * plot kind, including StackedColumn and StackedBar, and has no Margin property. The five-argument
 * constructor delegates to the full one with an empty attribute dictionary.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class StackedPlotSyntaxAnnotation : ISyntaxNodeAnnotation, IPlotSyntaxAnnotation
	{
		private readonly PlotDefinitionProducer _producer;

		public StackedPlotSyntaxAnnotation([NotNull] PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, [NotNull] ValueAxisConfiguration valueAxisConfiguration, [NotNull] ICategoryAxisConfiguration categoryAxisConfiguration)
			: this(producer, plotKind, chartDirection, valueAxisConfiguration, categoryAxisConfiguration, ImmutableDictionary<string, object>.Empty)
		{	
		}

		public StackedPlotSyntaxAnnotation([NotNull] PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, [NotNull] ValueAxisConfiguration valueAxisConfiguration, [NotNull] ICategoryAxisConfiguration categoryAxisConfiguration, ImmutableDictionary<string, object> attributes)
		{
			// Producer, value axis and category axis configurations throw ArgumentNullException on
			// null; attributes are stored as passed, even if null.
			_producer = producer ?? throw new ArgumentNullException(nameof(producer));
			PlotKind = plotKind;
			ChartDirection = chartDirection;
			ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
			CategoryAxisConfiguration = categoryAxisConfiguration ?? throw new ArgumentNullException(nameof(categoryAxisConfiguration));
			Attributes = attributes;
		}

		public ImmutableDictionary<string, object> Attributes { get; }
		public ICategoryAxisConfiguration CategoryAxisConfiguration { get; }
		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool IsFilled { get; }
		/// <summary>
		/// Owner and Producer expose the same producer, typed concretely and as the interface.
		/// </summary>
		public PlotDefinitionProducer Owner => _producer;
		public PlotKind PlotKind { get; }
		public ISyntaxNodeProducer Producer => _producer;
		public ValueAxisConfiguration ValueAxisConfiguration { get; }
	}
}
