/*
 * Bundles one value axis key, a set of series keys and one plot definition key into a single
 * immutable command.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetSeriesValueAxisKeyCommand(ValueAxisKey ValueAxisKey, ImmutableArray<SeriesKey> SeriesKeys, PlotDefinitionKey PlotDefinitionKey)
{
	/// <summary>
	/// Wraps one series key in a one-element array for the single-series case.
	/// </summary>
	public static SetSeriesValueAxisKeyCommand Create(ValueAxisKey valueAxisKey, SeriesKey seriesKey, PlotDefinitionKey plotDefinitionKey)
		=> new(valueAxisKey, ImmutableArray.Create(seriesKey), plotDefinitionKey);
}
