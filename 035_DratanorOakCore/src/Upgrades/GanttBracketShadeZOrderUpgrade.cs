/*
 * Enables ImprovedGanttBracketShadeZOrder on a Gantt object's version without altering any drawing
 * or style data. FeatureFlag is null, so configuration never filters it out. An object that
 * already carries the flag is returned as the same instance.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class GanttBracketShadeZOrderUpgrade : PageObjectObjectUpgradeBase<GanttObject>
{
	public override string FeatureFlag => null;
	public override string Info => "Puts the bracket shade in front of axis lines and shading";
	public override string Name => "Improved  Bracket Shade Z Order";
	public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.ImprovedGanttBracketShadeZOrder;

	public override GanttObject Upgrade(GanttObject pageObject)
	{
		var existingVersion = pageObject.Version;
		if (existingVersion.IsEnabled(ObjectVersionFlag.ImprovedGanttBracketShadeZOrder))
			return pageObject;

		return pageObject
			.WithVersion(existingVersion.Enable(ObjectVersionFlag.ImprovedGanttBracketShadeZOrder));
	}
}
