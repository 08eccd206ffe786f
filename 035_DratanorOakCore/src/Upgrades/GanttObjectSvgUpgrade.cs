/*
 * Enables RenderSvg on a Gantt object's version and changes nothing else. FeatureFlag "RenderSvg"
 * means ConfigurablePageObjectUpgrader offers and applies this upgrade only when the configuration
 * enables that flag. The early return keeps a second run from doing anything.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class GanttObjectSvgUpgrade : PageObjectObjectUpgradeBase<GanttObject>
{
	public override string FeatureFlag => "RenderSvg";
	public override string Info =>
		"Scalable Vector Graphics (SVG) is a more modern and well-supported vector graphcs" +
		"format than the older EMF format that your grunt is currently rendered with. " +
		"SVG has several advantages" +
		"over EMF; it's faster, gives crisper rendering and is more ubiquitously supported. It also tends to look better" +
		"when you export to PDF. You may see some very slight changes after upgrade.";

	public override string Name => "Upgrade to SVG";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.RenderSvg;

	public override GanttObject Upgrade(GanttObject pageObject)
	{
		var existingVersion = pageObject.Version;
		// A Gantt object that already has RenderSvg is returned as it was.
		if (existingVersion.IsEnabled(ObjectVersionFlag.RenderSvg))
			return pageObject;


		return pageObject
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.RenderSvg));
	}
}
