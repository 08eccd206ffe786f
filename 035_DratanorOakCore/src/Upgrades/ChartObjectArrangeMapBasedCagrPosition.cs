/*
 * Upgrade that enables the ArrangeMapBasedCagrPosition flag on a chart object's version; its
 * FeatureFlag is null. Upgrade calls Enable without first testing whether the flag is set, and it
 * returns the object built by WithVersion either way.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectArrangeMapBasedCagrPosition : PageObjectObjectUpgradeBase<ChartObject>
{
    public override string? FeatureFlag => null;

    public override string Info => "Make CAGR positions position themselves tighter and smaerter.";

    public override string Name => "Smart CAGR Placement";

    public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.ArrangeMapBasedCagrPosition;

    public override ChartObject Upgrade(ChartObject pageObject)
    {
        return pageObject.WithVersion(pageObject.Version.Enable(ObjectVersionFlag.ArrangeMapBasedCagrPosition));
    }
}
