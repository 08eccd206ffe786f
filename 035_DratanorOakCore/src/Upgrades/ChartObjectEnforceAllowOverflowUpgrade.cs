/*
 * Enables the SupportEnforceAllowOverflow flag on a chart's object version and changes nothing
 * else in the chart. Because FeatureFlag is null, ConfigurablePageObjectUpgrader never filters
 * this upgrade out, whatever the configuration holds.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectEnforceAllowOverflowUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Enable changing the chart's object sizing setting";
	public override string Name => "Enable object sizing setting support";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.SupportEnforceAllowOverflow;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		// If the flag is already set, the same instance is returned, so running the upgrade more
		// than once has no further effect.
		if (pageObject.Version.IsEnabled(ObjectVersionFlag.SupportEnforceAllowOverflow))
			return pageObject;

		return pageObject.WithVersion(pageObject.Version.Enable(ObjectVersionFlag.SupportEnforceAllowOverflow));
	}
}
