/*
 * Builds a plot cross annotation from its producer, plot definition key, plot kind, chart
 * direction, optional vector and value-axis keys, vector index and plot configuration. The
 * configuration is exposed read-only as PlotConfiguration.
 */
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	/// <summary>
	/// The plot configuration a cross carries, and the constructor that sets every member.
	/// </summary>
	public sealed partial class PlotCrossAnnotation : IPlotConfigurationAnnotation
	{
		public PlotCrossAnnotation(ISyntaxNodeProducer owner, PlotDefinitionKey plotDefinitionKey, PlotKind plotKind, ChartDirection chartDirection,
			StructureDimensionKey? vectorKey, ValueAxisKey? valueAxisKey, int vectorIndex, PlotConfiguration plotConfiguration)
		{
			// Only the owner is null-checked; both optional keys may be null, and vectorIndex is
			// stored as given, negatives included.
			Producer = owner ?? throw new ArgumentNullException(nameof(owner));
			PlotDefinitionKey = plotDefinitionKey;
			PlotKind = plotKind;
			ChartDirection = chartDirection;
			VectorKey = vectorKey;
			ValueAxisKey = valueAxisKey;
			VectorIndex = vectorIndex;
			PlotConfiguration = plotConfiguration;
		}

		public PlotConfiguration PlotConfiguration { get; }
	}
}
