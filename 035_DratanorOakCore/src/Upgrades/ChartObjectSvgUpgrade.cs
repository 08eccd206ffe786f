/*
 * Enables the RenderSvg flag on a chart's object version and leaves the chart content unchanged.
 * Unlike the ungated upgrades, FeatureFlag names "RenderSvg", so ConfigurablePageObjectUpgrader
 * only offers or applies it when the configuration enables that flag.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectSvgUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => "RenderSvg";
	public override string Info =>
		"Scalable Vector Graphics (SVG) is a more modern and well-supported vector graphcs" +
		"format than the older EMF format that your grunt is currently rendered with. "+
		"SVG has several advantages" +
		"over EMF; it's faster, gives crisper rendering and is more ubiquitously supported. It also tends to look better" +
		"when you export to PDF. You may see some very slight changes after upgrade.";
	public override string Name => "Upgrade to SVG";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.RenderSvg;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		var existingVersion = pageObject.Version;
		// Checking the flag first means an already upgraded chart comes back as the same instance.
		if (existingVersion.IsEnabled(ObjectVersionFlag.RenderSvg))
			return pageObject;
		return pageObject
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.RenderSvg));
	}
}
