/*
 * Adds or removes the labels on a scatter plot's points; the base toggle does the work for the
 * label type passed in.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

/// <summary>
/// The labels of a scatter plot's points.
/// </summary>
public sealed class ScatterPointLabelToggleVM : ToolboxLabelOfTypeToggleVM, IScatterPointLabelToggleVM
{
	public ScatterPointLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
		: base(resultInspector, commands, SeriesLabelType.ScatterPoint)
	{
		// Each tooltip names the action a click takes: add while the labels are off, remove while
		// they are on.
		TooltipDisabled = "Add point labels";
		TooltipEnabled = "Remove point labels";
	}
}
