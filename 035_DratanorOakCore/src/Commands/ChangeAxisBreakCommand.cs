using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Commands
{
	/// <summary>
	/// Adds the break with this key to the value axis, at AxisRatio, or removes it when Remove is set.
	/// </summary>
	public sealed record ChangeAxisBreakCommand(ValueAxisKey ValueAxisKey, AxisBreakKey AxisBreakKey, double? AxisRatio, bool Remove);
}
