using System;
using System.Collections.Immutable;

using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// Marks a syntax branch (created by a producer) being used to create a 100% Stacked Plot in a graphic object.
	/// </summary>
	public sealed class Stacked100PlotSyntaxAnnotation : ISyntaxNodeAnnotation, IPlotSyntaxAnnotation
	{
		/// <summary>
		/// Exposed both as Owner, with its concrete type, and as Producer, through the interface.
		/// </summary>
		readonly PlotDefinitionProducer _producer;

		public Stacked100PlotSyntaxAnnotation(PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, ValueAxisConfiguration valueAxisConfiguration, ICategoryAxisConfiguration categoryAxisConfiguration)
			: this(producer, plotKind, chartDirection, valueAxisConfiguration, categoryAxisConfiguration, ImmutableDictionary<string, object>.Empty) { }

		public Stacked100PlotSyntaxAnnotation(PlotDefinitionProducer producer, PlotKind plotKind, ChartDirection chartDirection, ValueAxisConfiguration valueAxisConfiguration, ICategoryAxisConfiguration categoryAxisConfiguration, ImmutableDictionary<string, object> attributes)
		{

			// Mekko100 is also accepted even though the message lists only three kinds; any other
			// kind throws before any argument is stored.
			if (plotKind != PlotKind.Stacked100Column && plotKind != PlotKind.Stacked100Bar && plotKind != PlotKind.Stacked100AreaPlot && plotKind != PlotKind.Mekko100)
				throw new NotSupportedException($"Only {PlotKind.Stacked100Column}, " + $"{PlotKind.Stacked100Bar}, " + $"and {PlotKind.Stacked100AreaPlot} is supported.");

			// Producer and both axis configurations are required; attributes and chart direction
			// are stored without a null check.
			_producer = producer ?? throw new ArgumentNullException(nameof(producer));

			PlotKind = plotKind;
			ChartDirection = chartDirection;
			ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
			CategoryAxisConfiguration = categoryAxisConfiguration ?? throw new ArgumentNullException(nameof(categoryAxisConfiguration));
			Attributes = attributes;
		}

		/// <summary>
		/// Arbitrary attribute collection.
		/// </summary>
		public ImmutableDictionary<string, object> Attributes { get; }

		/// <inheritdoc/>
		public ICategoryAxisConfiguration CategoryAxisConfiguration { get; }

		/// <inheritdoc/>
		public ChartDirection ChartDirection { get; }

		/// <inheritdoc/>
		public FilterDomain Domain => FilterDomain.Graphics;

		/// <summary>
		/// Indicates if the Plot has a Filled border presentation
		/// </summary>
		public bool IsFilled { get; }

		/// <summary>
		/// The producer that is the owner of this annotation.
		/// </summary>
		public PlotDefinitionProducer Owner => _producer;

		/// <inheritdoc/>
		public PlotKind PlotKind { get; }

		/// <inheritdoc/>
		public ISyntaxNodeProducer Producer => _producer;

		/// <inheritdoc/>
		public ValueAxisConfiguration ValueAxisConfiguration { get; }
	}
}
