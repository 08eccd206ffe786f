/*
 * Annotates one legend entry for a series, identifying the plot definition, the series and the
 * plot kind, and carrying the series name; its domain is cells.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class LegendSeriesAnnotation : ISyntaxNodeAnnotation
	{
		public bool IsFilled { get; } = true;

		public LegendSeriesAnnotation(
			ISyntaxNodeProducer producer,
			PlotDefinitionKey plotDefinitionKey,
			SeriesKey seriesKey,
			PlotKind plotKind,
			string seriesName)
		{
			// Producer and series name must be non-null; the two keys and the plot kind are stored
			// unchecked.
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			PlotDefinitionKey = plotDefinitionKey;
			SeriesKey = seriesKey;
			PlotKind = plotKind;
			SeriesName = seriesName ?? throw new ArgumentNullException(nameof(seriesName));
		}

		/// <summary>
		/// Unlike the sibling legend annotations, Domain is a stored property initialized to Cells
		/// rather than a computed one.
		/// </summary>
		public FilterDomain Domain { get; } = FilterDomain.Cells;
		public PlotDefinitionKey PlotDefinitionKey { get; }
		public PlotKind PlotKind { get; }
		public ISyntaxNodeProducer Producer { get; }
		public SeriesKey SeriesKey { get; }
		public string SeriesName { get; }
	}
}
