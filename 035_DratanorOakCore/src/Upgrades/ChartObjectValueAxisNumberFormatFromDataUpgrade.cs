/*
 * Enables the ValueAxisNumberFormatFromData flag on a chart's object version. No style, axis or
 * data setting is rewritten here; only the version changes. A null FeatureFlag means configuration
 * never hides this upgrade. A chart that already has the flag is returned unchanged.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectValueAxisNumberFormatFromDataUpgrade : PageObjectObjectUpgradeBase<ChartObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Allows the number format of value axes to come from the data source. This was previously" +
		"unsupported in Grunt.";
	public override string Name => "Value axis data number format";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.ValueAxisNumberFormatFromData;

	public override ChartObject Upgrade(ChartObject pageObject)
	{
		var existingVersion = pageObject.Version;
		// Returning early leaves the version, and the object itself, untouched when the upgrade
		// has already run.
		if (existingVersion.IsEnabled(ObjectVersionFlag.ValueAxisNumberFormatFromData))
			return pageObject;

		return pageObject
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.ValueAxisNumberFormatFromData));
	}
}
