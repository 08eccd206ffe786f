/*
 * Upgrade that moves a chart legend object to SVG rendering by setting the RenderSvg version flag;
 * its FeatureFlag is "RenderSvg". Upgrade returns the object unchanged when the flag is already
 * set, so applying it twice changes nothing. Otherwise it returns the result of WithVersion,
 * called with the version that has the flag enabled.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartLegendObjectSvgUpgrade : PageObjectObjectUpgradeBase<ChartLegendObject>
{
    public override string FeatureFlag => "RenderSvg";
    public override string Info => "Scalable Vector Graphics (SVG) is a more modern and well-supported vector graphcsformat than the older EMF format that your grunt is currently rendered with. SVG has several advantagesover EMF; it's faster, gives crisper rendering and is more ubiquitously supported. It also tends to look betterwhen you export to PDF. You may see some very slight changes after upgrade.";
    public override string Name => "Upgrade to SVG";
    public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.RenderSvg;

    public override ChartLegendObject Upgrade(ChartLegendObject pageObject)
    {
        ObjectVersion version = pageObject.Version;
        if (version.IsEnabled(ObjectVersionFlag.RenderSvg))
            return pageObject;

        return pageObject.WithVersion(version.Enable(ObjectVersionFlag.RenderSvg));
    }
}
