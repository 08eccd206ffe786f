/*
 * Toggles a pie's in-slice labels by handing the result inspector, the command container and the
 * Default label type to ToolboxLabelOfTypeToggleVM; only the two tooltips are set here.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

/// <summary>
/// The labels inside a pie's slices (the pie's Default-type labels).
/// </summary>
public sealed class AllInternalPieLabelToggleVM : ToolboxLabelOfTypeToggleVM, IAllInternalPieLabelToggleVM
{
	public AllInternalPieLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
		: base(resultInspector, commands, SeriesLabelType.Default)
	{
		// The disabled tooltip offers adding labels and the enabled one offers removing them, so
		// each names what a click would do.
		TooltipDisabled = "Add labels";
		TooltipEnabled = "Remove labels";
	}
}
