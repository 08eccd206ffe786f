using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Migrators;

/// <summary>
/// Moves a waterfall of the older model to the flex waterfall. Everything the two share is
/// carried over as it is; a category the older model forces to the base becomes forced gravity
/// on every segment of that category, which the flex waterfall draws from the base in the same
/// way. The flex waterfall starts without custom or deleted connectors and with glue everywhere.
/// </summary>
public static class WaterfallFlexMigrator
{
	public static WaterfallFlexPlotDefinition Migrate(WaterfallPlotDefinition waterfall)
	{
		var forcedGravity = waterfall.ForceToBase
			.SelectMany(categoryKey => waterfall.Series.Items.Select(series => new WaterfallSegmentKey(categoryKey, series.Key)))
			.ToImmutableHashSet();

		return new WaterfallFlexPlotDefinition(waterfall.Key, waterfall.ColorKey, waterfall.BorderColor,
			waterfall.BorderThickness, waterfall.WaterfallDirection, waterfall.ValueAxisSettings, waterfall.Series,
			waterfall.Auxiliaries, waterfall.AuxiliaryShapes, waterfall.Width, waterfall.Margin, waterfall.Style,
			waterfall.ChartDirection, waterfall.CategoryAxis, waterfall.UseSmoothLines,
			ImmutableHashSet<WaterfallConnectorDefinition>.Empty,
			ImmutableHashSet<WaterfallConnectorDefinition>.Empty,
			ImmutableHashSet<WaterfallSegmentKey>.Empty,
			forcedGravity);
	}
}
