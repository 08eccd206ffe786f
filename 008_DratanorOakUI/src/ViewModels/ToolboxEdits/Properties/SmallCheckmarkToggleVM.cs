namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

/// <summary>
/// A small checkmark of the Gantt toolbox: its state follows the Gantt object, and checking or
/// unchecking runs the matching baked command.
/// </summary>
public abstract class SmallCheckmarkToggleVM : FloaterToggleVM<GanttObjectResult>
{
	private IStatefulCommandHandler _enableCommand;
	private IStatefulCommandHandler _disableCommand;

	protected SmallCheckmarkToggleVM(IResultInspector resultInspector, string tooltipEnabled, string tooltipDisabled)
		: base(resultInspector)
	{
		TooltipEnabled = tooltipEnabled;
		TooltipDisabled = tooltipDisabled;
	}

	protected void Set(PageObjectKey pageObjectKey, IStatefulCommandHandler enableCommand, IStatefulCommandHandler disableCommand)
	{
		_enableCommand = enableCommand;
		_disableCommand = disableCommand;
		Set(pageObjectKey);
	}

	protected override void ExecuteDisabled() => _disableCommand?.TryExecute();

	protected override void ExecuteEnabled() => _enableCommand?.TryExecute();
}
