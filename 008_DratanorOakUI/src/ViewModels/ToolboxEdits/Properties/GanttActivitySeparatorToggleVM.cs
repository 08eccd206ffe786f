/*
 * Toggles a swimlane separator for the selected Gantt activities. Set records the page object and
 * the selection, then subscribes through the base class. UpdateState decides both whether the
 * toggle is usable (IsEnabled) and whether the separator is on. A change to State bakes a
 * SetGanttSeparatorForActivitiesCommand for all selected keys.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using System.Collections.Immutable;
using System.Linq;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

public class GanttActivitySeparatorToggleVM : FloaterToggleVM<GanttObjectResult>, IGanttActivitySeparatorToggleVM, IInjectableViewModel
{
	private readonly IStatefulCommandHandlerContainer _commands;

	private bool _isEnabled;
	private PageObjectKey? _pageObjectKey;
	private ImmutableArray<StructureDimensionKey>? _selectedActivityKeys;

	public GanttActivitySeparatorToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector)
	{
		_commands = commands;

		TooltipEnabled = "Remove swimlane separator";
		TooltipDisabled = "Add swimlane separator";
	}

	public bool IsEnabled
	{
		get { return _isEnabled; }
		set { SetAndNotifyPropertyChanged(ref _isEnabled, value); }
	}

	private bool ShowSeparator(GanttStructure structure)
	{
		if (_selectedActivityKeys == null) return false;

		// A single selected activity with global index 0 cannot take a separator. Any other
		// selection, including several activities, keeps the toggle enabled.
		if (_selectedActivityKeys.Value.Length == 1)
		{
			if (structure.GetGlobalActivityIndex(_selectedActivityKeys.Value[0]) == 0) return false;
		}

		return true;
	}

	protected override void ExecuteDisabled()
	{
		if (_pageObjectKey is null) return;
		if (_selectedActivityKeys is null) return;

		_commands.Bake(new SetGanttSeparatorForActivitiesCommand(_pageObjectKey!.Value, _selectedActivityKeys.Value, false)).Execute();
	}

	protected override void ExecuteEnabled()
	{
		if (_pageObjectKey is null) return;
		if (_selectedActivityKeys is null) return;

		_commands.Bake(new SetGanttSeparatorForActivitiesCommand(_pageObjectKey!.Value, _selectedActivityKeys.Value, true)).Execute();
	}

	public void Set(PageObjectKey pageObjectKey, ImmutableArray<StructureDimensionKey> selectedActivityKeys)
	{
		_pageObjectKey = pageObjectKey;
		_selectedActivityKeys = selectedActivityKeys;

		Set(pageObjectKey);
	}

	protected override bool? UpdateState(GanttObjectResult pageObjectResult)
	{
		if (_selectedActivityKeys is null) return null;

		IsEnabled = ShowSeparator(pageObjectResult.GanttObject.Structure);

		// For one activity, the separator counts as on when it is not the very first activity
		// overall but has local index 0. If no activity info is found, the separator reads as off.
		if (_selectedActivityKeys.Value.Length == 1)
		{
			var info = pageObjectResult.GanttObject.Structure.GetActivityInfo(_selectedActivityKeys.Value[0]);

			if (info is null) return false;

			if (info.GlobalActivityIndex == 0) return false;

			return info.LocalActivityIndex == 0;
		}
		else
		{
			// With several activities, the state is true only if every one is found and has local
			// index 0. For example, local indices 0 and 3 give false, and an empty selection gives
			// true.
			return _selectedActivityKeys.Value.Select(x => pageObjectResult.GanttObject.Structure.GetActivityInfo(x)).All(x => x is not null && x.LocalActivityIndex == 0);
		}
	}
}
