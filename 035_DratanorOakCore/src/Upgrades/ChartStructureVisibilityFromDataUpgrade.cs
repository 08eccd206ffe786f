/*
 * Enables VisibilityFromData on the version of a chart's structure rather than on the object's own
 * version. A chart with no structure, or one whose structure already carries the flag, is returned
 * unchanged. The upgrade is not gated by configuration.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartStructureVisibilityFromDataUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Excel supports hiding of rows and columns. This upgrade will tell Grunt" +
		" use Excel's visibility states for series and categories and reflect it in the Chart by default.";
	public override string Name => "Row and Column visibility state from Excel";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.VisibilityFromData;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		// The property pattern fails on null, so a chart without a structure gets no flag at all.
		if (pageObject.Structure is not { } structure)
			return pageObject;

		var version = structure.Version;
		if (version.IsEnabled(ObjectVersionFlag.VisibilityFromData))
			return pageObject;

		// The version, the structure and the page object are each replaced in turn, inner value
		// first.
		version = version.Enable(ObjectVersionFlag.VisibilityFromData);
		structure = structure.WithVersion(version);
		pageObject = pageObject.WithStructure(structure);

		return pageObject;
	}
}
