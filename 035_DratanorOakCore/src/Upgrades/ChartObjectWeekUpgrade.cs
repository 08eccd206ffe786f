/*
 * Rewrites a chart's date format patterns and enables LocalizedWeeks on the object version.
 * Upgrade returns early when the flag is already set. Otherwise each customization in the static
 * style's DateFormat stack goes through MigrateFormat, and the new stack is rebuilt into the
 * style, plot definition and structure before the flag is enabled.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Foundation;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectWeekUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Week notation in our date labels now supports multiple languages." +
		"Once you upgrade, you will be able to see the word \"Week\" and shorthand \"W\" in your" +
		" selected locale." +
		"Also, we started capitalizing month labels in languages that did not support that previously.";
	public override string Name => "Localize week notations";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.LocalizedWeeks;

	/// <summary>
	/// Upper-cases only the first character of a pattern that starts with lowercase "m" and is
	/// longer than two characters. For example, "mmm yyyy" becomes "Mmm yyyy", while "mm", "m" and
	/// "dd mmm" are returned unchanged. The first two are too short, and the last does not start
	/// with "m".
	/// </summary>
	private DateTimeInvariantFormat MigrateFormat(DateTimeInvariantFormat value)
	{
		// The length test keeps one- and two-character patterns as they are, even when they start
		// with "m".
		if (!value.Pattern.StartsWith("m") || value.Pattern.Length <= 2)
			return value;

		return value.WithPattern("M" + value.Pattern.Substring(1));
	}

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		var existingVersion = pageObject.Version;
		if (existingVersion.IsEnabled(ObjectVersionFlag.LocalizedWeeks))
			return pageObject;

		// Plots without a static style have no date format stack. They have nothing to migrate
		// and only get the version flag.
		if (pageObject.Structure.PlotDefinition is not IStaticStylePlotDefinition staticStylePlot)
			return pageObject.WithVersion(existingVersion.Enable(ObjectVersionFlag.LocalizedWeeks));

		// Select preserves the order and number of customizations. Only the format value of each
		// entry is replaced.
		var migratedStatic = staticStylePlot
			.Style.DateFormat
			.Customizations.Select(x => x.WithValue(MigrateFormat(x.Value)))
			.ToImmutableArray();

		// The new stack is wrapped in a StaticCustomizationStack, and the version enabled at the
		// end is the one read before these changes.
		var newStaticStyle = staticStylePlot.Style.WithDateFormat(new StaticCustomizationStack<DateTimeInvariantFormat>(migratedStatic));
		var newStaticStylePlot = staticStylePlot.WithStyle(newStaticStyle);
		return pageObject.WithStructure(pageObject.Structure.WithPlotDefinition(newStaticStylePlot))
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.LocalizedWeeks));
	}
}
