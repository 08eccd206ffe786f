/*
 * Toggles the activity description column of a Gantt object, which its tooltips call the activity
 * column. UpdateState reports true when a column with the description column key is present in the
 * structure. The Execute methods send the matching visibility command and do nothing until Set has
 * supplied a page object key.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;
using System.Linq;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

public sealed class GanttActivityDescriptionToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private PageObjectKey? _pageObjectKey;

	public GanttActivityDescriptionToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector)
	{
		_commands = commands;

		TooltipEnabled = "Hide activity column";
		TooltipDisabled = "Show activity column";
	}

	protected override void ExecuteDisabled()
	{
		if (_pageObjectKey is null) return;

		_commands.Bake(new SetGanttColumnVisibilityCommand(_pageObjectKey!.Value, GanttColumn.DescriptionColumnKey, false)).Execute();
	}

	protected override void ExecuteEnabled()
	{
		if (_pageObjectKey is null) return;

		_commands.Bake(new SetGanttColumnVisibilityCommand(_pageObjectKey!.Value, GanttColumn.DescriptionColumnKey, true)).Execute();
	}

	public void Set(PageObjectKey pageObjectKey)
	{
		_pageObjectKey = pageObjectKey;
		base.Set(pageObjectKey);
	}

	/// <summary>
	/// The base class calls this only with a non-null result, so the structure can be read
	/// directly; a null result sets State to null instead.
	/// </summary>
	protected override bool? UpdateState(GanttObjectResult pageObjectResult)
	{
		return pageObjectResult.GanttObject.Structure.Columns.Any(x => x.StructureKey == GanttColumn.DescriptionColumnKey);
	}
}
