/*
 * Adds or removes a plot's full series labels; the base toggle does the work for the label type
 * passed in.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

/// <summary>
/// The full series labels of a plot.
/// </summary>
public sealed class FullSeriesLabelToggleVM : ToolboxLabelOfTypeToggleVM, IFullSeriesLabelToggleVM
{
	public FullSeriesLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
		: base(resultInspector, commands, SeriesLabelType.Full)
	{
		// Each tooltip describes what a click does in the current state.
		TooltipDisabled = "Add series labels";
		TooltipEnabled = "Remove series labels";
	}
}
