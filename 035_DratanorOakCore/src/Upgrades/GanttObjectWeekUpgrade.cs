/*
 * Enables LocalizedWeeks on a Gantt object's version. Unlike the chart upgrade of the same name,
 * it rewrites no date formats. FeatureFlag is null, so it is not gated by configuration, and an
 * already flagged object is returned unchanged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class GanttObjectWeekUpgrade : PageObjectObjectUpgradeBase<GanttObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Week notation in our date labels now supports multiple languages." +
								"Once you upgrade, you will be able to see the word \"Week\" and shorthand \"W\" in your" +
								" selected locale." +
								"Also, we started capitalizing month labels in languages that did not support that previously.";
	public override string Name => "Localize week notations";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.LocalizedWeeks;

	public override GanttObject Upgrade(GanttObject pageObject)
	{
		var existingVersion = pageObject.Version;
		// Repeated runs stop here and return the same instance.
		if (existingVersion.IsEnabled(ObjectVersionFlag.LocalizedWeeks))
			return pageObject;

		return pageObject
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.LocalizedWeeks));
	}
}
