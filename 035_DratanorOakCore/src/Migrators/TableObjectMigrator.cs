/*
 * Replaces each chart modifier whose plot definition uses static styles, found by flattening the
 * table's modifiers. The replacement is a copy holding the plot definition returned by
 * ChartModifierMigrator.UpdateMinimumLineThicknessForSvg.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migrators;

public static class TableObjectMigrator
{
	public static TableObject MigrateChartModifiersLineThicknessForSvg(TableObject tableObject)
	{
		// The flattened sequence is taken once from the original table while tableObject is
		// reassigned on each match, so every replacement builds on the ones before it.
		foreach (var iModifier in tableObject.Modifiers.Flatten())
		{
			if (iModifier is ChartModifier chartModifier
				&& chartModifier.PlotDefinition is IStaticStylePlotDefinition staticPlotDefinition)
			{
				IPlotDefinition updatedChart =
					ChartModifierMigrator.UpdateMinimumLineThicknessForSvg(staticPlotDefinition);

				IModifier updatedMod = chartModifier.WithPlotDefinition(updatedChart);

				tableObject = tableObject.WithModifiers(
					tableObject
						.Modifiers
						.Replace(iModifier, updatedMod));
			}
		}

		return tableObject;
	}
}
