/*
 * Holds the keys, plot kind and display name that tie a legend entry to its series, and places the
 * entry in the Cells filter domain rather than Graphics or Text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// Annotates a syntax node as a legend series entry, linking back to the
/// plot definition and series it represents.
/// </summary>
public sealed class LegendSeriesAnnotation : ISyntaxNodeAnnotation
{
	public bool IsFilled { get; } = true;

	public LegendSeriesAnnotation(
		ISyntaxNodeProducer producer,
		PlotDefinitionKey plotDefinitionKey,
		SeriesKey seriesKey,
		PlotKind plotKind,
		Text seriesName)
	{
		// Producer and seriesName throw ArgumentNullException when null; the keys and the plot
		// kind are stored without checks.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		PlotDefinitionKey = plotDefinitionKey;
		SeriesKey = seriesKey;
		PlotKind = plotKind;
		SeriesName = seriesName ?? throw new ArgumentNullException(nameof(seriesName));
	}

	public FilterDomain Domain => FilterDomain.Cells;
	public PlotDefinitionKey PlotDefinitionKey { get; }
	public PlotKind PlotKind { get; }
	public ISyntaxNodeProducer Producer { get; }
	public SeriesKey SeriesKey { get; }
	public Text SeriesName { get; }
}
