/*
 * Annotates a non-stacked plot node in the graphics domain with its kind, direction, value and
 * category axis configurations and optional attributes. The producer is a PlotDefinitionProducer,
 * exposed both as Owner and as the general Producer, so callers can reach the plot definition
 * without a cast. The shorter constructor delegates with an empty attribute dictionary.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class PlotSyntaxAnnotation : ISyntaxNodeAnnotation, IPlotSyntaxAnnotation
	{
		private readonly PlotDefinitionProducer _producer;

		public PlotSyntaxAnnotation([NotNull] PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, [NotNull] ValueAxisConfiguration valueAxisConfiguration, [NotNull] ICategoryAxisConfiguration categoryAxisConfiguration)
			: this(producer, plotKind, chartDirection, valueAxisConfiguration, categoryAxisConfiguration, ImmutableDictionary<string, object>.Empty)
		{
		}

		public PlotSyntaxAnnotation([NotNull] PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, [NotNull] ValueAxisConfiguration valueAxisConfiguration, [NotNull] ICategoryAxisConfiguration categoryAxisConfiguration, ImmutableDictionary<string, object> attributes)
		{
			// Stacked column and stacked bar kinds are rejected here, before any field is set;
			// StackedPlotSyntaxAnnotation has no such check.
			if (plotKind == PlotKind.StackedColumn || plotKind == PlotKind.StackedBar)
			{
				throw new NotSupportedException($"{PlotKind.ClusteredBar} and {PlotKind.ClusteredColumn} is not supported.");
			}

			_producer = producer ?? throw new ArgumentNullException(nameof(producer));
			PlotKind = plotKind;
			ChartDirection = chartDirection;
			ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
			CategoryAxisConfiguration = categoryAxisConfiguration ?? throw new ArgumentNullException(nameof(categoryAxisConfiguration));
			// Attributes is not null-checked, unlike the producer and both axis configurations.
			Attributes = attributes;
		}

		public ImmutableDictionary<string, object> Attributes { get; }

		[Obsolete("We have a node for the axis now")]
		public ICategoryAxisConfiguration CategoryAxisConfiguration { get; }
		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool IsFilled { get; }
		public Thickness Margin { get; }
		/// <summary>
		/// Owner and Producer return the same object; Owner keeps its concrete type.
		/// </summary>
		public PlotDefinitionProducer Owner => _producer;
		public PlotKind PlotKind { get; }
		public ISyntaxNodeProducer Producer => _producer;
		public ValueAxisConfiguration ValueAxisConfiguration { get; }
	}
}
