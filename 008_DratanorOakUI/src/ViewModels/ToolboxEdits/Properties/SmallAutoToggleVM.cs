namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Processes;

/// <summary>
/// A small "Auto" toggle of the Gantt toolbox; it works as the checkmark does and is only shown
/// differently.
/// </summary>
public abstract class SmallAutoToggleVM : SmallCheckmarkToggleVM
{
	protected SmallAutoToggleVM(IResultInspector resultInspector, string tooltipEnabled, string tooltipDisabled)
		: base(resultInspector, tooltipEnabled, tooltipDisabled)
	{
	}
}
