/*
 * Pie toolbox toggle whose state and commands come from the shared label-of-type toggle, fixed to
 * external series labels; only the tooltips are its own.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

/// <summary>
/// The external labels of a pie's slices.
/// </summary>
public sealed class AllExternalPieLabelToggleVM : ToolboxLabelOfTypeToggleVM, IAllExternalPieLabelToggleVM
{
	public AllExternalPieLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
		: base(resultInspector, commands, SeriesLabelType.External)
	{
		TooltipDisabled = "Add external labels";
		TooltipEnabled = "Remove external labels";
	}
}
