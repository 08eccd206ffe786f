/*
 * Upgrade that enables the SmartLevelAuxiliaryPlacement flag on a chart object's version; its
 * FeatureFlag is null. Upgrade calls Enable without first testing whether the flag is set, and it
 * returns the object built by WithVersion in every case.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectSmartLevelAuxiliaryPlacementUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
    public override string? FeatureFlag => null;

    public override string Info => "Make Level Difference Auxiliaries place themselves tighter and smarter.";

    public override string Name => "Smart Level Auxiliary Placement";

    public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.SmartLevelAuxiliaryPlacement;

    public override ChartObject Upgrade(ChartObject pageObject)
    {
        return pageObject.WithVersion(pageObject.Version.Enable(ObjectVersionFlag.SmartLevelAuxiliaryPlacement));
    }
}
