/*
 * Record pairing a series key and its new settings with a plot definition key.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetSeriesSettingsCommand(SeriesKey SeriesKey, IPlotSeriesSettings SeriesSettings, PlotDefinitionKey PlotDefinitionKey);
