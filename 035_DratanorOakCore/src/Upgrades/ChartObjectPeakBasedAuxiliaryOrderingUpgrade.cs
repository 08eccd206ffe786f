/*
 * Upgrade that enables the PeakValueBasedAuxiliaryOrdering flag on a chart object's version; its
 * FeatureFlag is null. Upgrade calls Enable without first testing whether the flag is set, and it
 * returns the object built by WithVersion in every case.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectPeakBasedAuxiliaryOrderingUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
    public override string? FeatureFlag => null;

    public override string Info => "Make highlight ordering based on which highlight has the lowest peak value";

    public override string Name => "Peak-based Highlight Ordering";

    public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.PeakValueBasedAuxiliaryOrdering;

    public override ChartObject Upgrade(ChartObject pageObject)
    {
        return pageObject.WithVersion(pageObject.Version.Enable(ObjectVersionFlag.PeakValueBasedAuxiliaryOrdering));
    }
}
