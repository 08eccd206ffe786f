/*
 * Upgrade that sets the ReverseSeriesOrder version flag on a chart legend object, reversing the
 * order in which its series are shown; its FeatureFlag is null. An object that already has the
 * flag is returned unchanged. Otherwise WithVersion gives the object with the flag enabled.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartLegendObjectReverseSeriesUpgrade : PageObjectObjectUpgradeBase<ChartLegendObject>
{
    public override string? FeatureFlag => null;
    public override string Info => "This upgrade reverses the order thes series are displayed in.";
    public override string Name => "Reverse series order";
    public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.ReverseSeriesOrder;

    public override ChartLegendObject Upgrade(ChartLegendObject pageObject)
    {
        ObjectVersion version = pageObject.Version;
        if (version.IsEnabled(ObjectVersionFlag.ReverseSeriesOrder))
            return pageObject;

        return pageObject.WithVersion(version.Enable(ObjectVersionFlag.ReverseSeriesOrder));
    }
}
