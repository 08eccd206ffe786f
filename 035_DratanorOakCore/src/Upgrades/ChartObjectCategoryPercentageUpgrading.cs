/*
 * Migrates a chart's label calculations from absolute-sum to net-sum percentages, then enables
 * CategoryNetPercentageCalculation on the object's version. Upgrade returns the object untouched
 * once that flag is set, so repeated runs change nothing. Otherwise each value in the static
 * style's label calculation stack is passed through MigrateCalculation, and the result is rebuilt
 * into the style, the plot definition and the structure.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectCategoryPercentageUpgrading : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Allows percentage label calculations to display things other than 100% for line series," +
		"and makes category percentage calculations based on the net sum rather than the absolute sum.";
	public override string Name => "Category Percentage";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.CategoryNetPercentageCalculation;

	/// <summary>
	/// Any of the four percentage-bearing calculation types that has
	/// UseAbsoluteSumPercentageCalculation set is replaced by that type's static Percentage value.
	/// Every other calculation is returned as it was.
	/// </summary>
	private static ILabelCalculation MigrateCalculation(ILabelCalculation calculation)
	{
		switch (calculation)
		{
			case ActualValueWithPercentLabelCalculation a when a.UseAbsoluteSumPercentageCalculation:
				return ActualValueWithPercentLabelCalculation.Percentage;
			case PercentageLabelCalculation p when p.UseAbsoluteSumPercentageCalculation:
				return PercentageLabelCalculation.Percentage;
			case PercentWithActualValueLabelCalculation p when p.UseAbsoluteSumPercentageCalculation:
				return PercentWithActualValueLabelCalculation.Percentage;
			case SeriesNameWithPercentLabelCalculation s when s.UseAbsoluteSumPercentageCalculation:
				return SeriesNameWithPercentLabelCalculation.Percentage;
			default:
				return calculation;
		}
	}

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		var existingVersion = pageObject.Version;
		// The early return keeps a second run from rewriting calculations that have already been
		// migrated.
		if (existingVersion.IsEnabled(ObjectVersionFlag.CategoryNetPercentageCalculation))
			return pageObject;

		// Only static style plots carry a label calculation stack. Other plot definitions have
		// nothing to migrate and only get the version flag.
		if (pageObject.Structure.PlotDefinition is not IStaticStylePlotDefinition staticStylePlot)
			return pageObject.WithVersion(existingVersion.Enable(ObjectVersionFlag.CategoryNetPercentageCalculation));

		// Select keeps the order and count of the customizations. Only each entry's value goes
		// through MigrateCalculation.
		var migratedStatic = staticStylePlot
			.Style.LabelCalculation
			.Customizations.Select(x => x.WithValue(MigrateCalculation(x.Value)))
			.ToImmutableArray();
		// Rebuilds from the inside out: the new stack goes into the style, the style into the
		// plot, and the plot into the structure. The flag is then enabled on the version that was
		// read before any change.
		var newStaticStyle = staticStylePlot.Style.WithLabelCalculation(new StaticCustomizationStack<ILabelCalculation>(migratedStatic));
		var newStaticStylePlot = staticStylePlot.WithStyle(newStaticStyle);
		return pageObject
			.WithStructure(pageObject.Structure.WithPlotDefinition(newStaticStylePlot))
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.CategoryNetPercentageCalculation));
	}
}
