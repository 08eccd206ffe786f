/*
 * Converts a chart whose plot definition is a WaterfallPlotDefinition through
 * WaterfallFlexMigrator.Migrate, then enables WaterfallFlexMigration on the version. Charts with
 * any other plot definition only receive the flag. The upgrade is offered only when the
 * configuration enables "WaterfallFlexInsertOverride".
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Migrators;
using Dratanor.SpreadsheetML;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectWaterfallMigrationUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => "WaterfallFlexInsertOverride";
	public override string Info => "Migrate to new waterfall charts. This is a one-way change.";
	public override string Name => "Waterfall Migration";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.WaterfallFlexMigration;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		// There is no check of the existing flag here, so every call runs the migrator on a
		// waterfall plot and enables the flag again.
		var result = pageObject;
		if (pageObject.Structure.PlotDefinition is Chart.WaterfallPlotDefinition waterfall)
		{
			var migrated = WaterfallFlexMigrator.Migrate(waterfall);
			result = result.WithStructure(result.Structure.WithPlotDefinition(migrated));
		}
		return result.WithVersion(result.Version.Enable(ObjectVersionFlag.WaterfallFlexMigration));
	}
}
