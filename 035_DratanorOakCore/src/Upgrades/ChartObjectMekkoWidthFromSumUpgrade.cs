/*
 * Enables the MekkoWidthFromSum flag on a chart's object version without touching the plot, styles
 * or data. FeatureFlag is null, so the upgrade is offered regardless of configuration. An object
 * that already carries the flag is returned as the same instance.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectMekkoWidthFromSumUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Calculates Mekko 100% width as sum of all data points if no override width is set.";
	public override string Name => "Mekko 100% width from sum of data";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.MekkoWidthFromSum;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		var existingVersion = pageObject.Version;
		if (existingVersion.IsEnabled(ObjectVersionFlag.MekkoWidthFromSum))
			return pageObject;

		return pageObject
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.MekkoWidthFromSum));
	}
}
