/*
 * Toggles the comment column of a Gantt object. The state is true exactly when the object's
 * structure lists a column with the comment column key. Changing it bakes and executes a
 * SetGanttColumnVisibilityCommand with true or false for that key.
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

public sealed class GanttActivityCommentToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private PageObjectKey? _pageObjectKey;

	public GanttActivityCommentToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector)
	{
		_commands = commands;

		TooltipEnabled = "Hide comment column";
		TooltipDisabled = "Show comment column";
	}

	protected override void ExecuteDisabled()
	{
		if (_pageObjectKey is null) return;

		_commands.Bake(new SetGanttColumnVisibilityCommand(_pageObjectKey!.Value, GanttColumn.CommentColumnKey, false)).Execute();
	}

	protected override void ExecuteEnabled()
	{
		if (_pageObjectKey is null) return;

		_commands.Bake(new SetGanttColumnVisibilityCommand(_pageObjectKey!.Value, GanttColumn.CommentColumnKey, true)).Execute();
	}

	public void Set(PageObjectKey pageObjectKey)
	{
		// The key is stored before subscribing so the Execute methods, which return early without
		// it, can act once results arrive. Calling Set again replaces the previous subscription.
		_pageObjectKey = pageObjectKey;
		base.Set(pageObjectKey);
	}

	protected override bool? UpdateState(GanttObjectResult pageObjectResult)
	{
		return pageObjectResult.GanttObject.Structure.Columns.Any(x => x.StructureKey == GanttColumn.CommentColumnKey);
	}
}
