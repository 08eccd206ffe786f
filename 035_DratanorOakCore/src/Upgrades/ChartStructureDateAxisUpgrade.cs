/*
 * Enables StackedSupportsDateAxis on the chart structure's own version rather than on the object
 * version, and the updated structure is handed to pageObject.WithStructure through Pipe. It is
 * offered only when the configuration enables "StackedBarDateAxisSupport".
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartStructureDateAxisUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => "StackedBarDateAxisSupport";
	public override string Info => "Enable date axis support for stacked bar charts";
	public override string Name => "Enable date axis support";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.StackedSupportsDateAxis;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		// The check reads the structure's version, matching where the flag is written below.
		if (pageObject.Structure.Version.IsEnabled(ObjectVersionFlag.StackedSupportsDateAxis))
			return pageObject;

		return pageObject.Structure
			.WithVersion(pageObject.Structure.Version.Enable(ObjectVersionFlag.StackedSupportsDateAxis))
			.Pipe(pageObject.WithStructure);
	}
}
