/*
 * Offers decrease and increase buttons for the indentation of selected Gantt activities. Set binds
 * both commands to the given page object and activity keys and subscribes to that page object's
 * results. Each non-null result runs Handle, which enables or disables the buttons from the
 * selected activities' current levels. The buttons do not step by one: decrease sets level 0 and
 * increase sets level 1.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

public class GanttActivityIndentationLevelPropertyVM : ViewModelBase, IGanttActivityIndentationLevelPropertyVM, IInjectableViewModel
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private readonly IResultInspector _resultInspector;
	private readonly SerialDisposable _subscription = new();

	public GanttActivityIndentationLevelPropertyVM(IStatefulCommandHandlerContainer commands, IResultInspector resultInspector)
	{
		_commands = commands;
		_resultInspector = resultInspector;
	}

	public ICommand DecreaseCommand { get; private set; }

	public bool DecreaseIsEnabled { get; private set; }

	public ICommand IncreaseCommand { get; private set; }

	public bool IncreaseIsEnabled { get; private set; }

	private void Handle(IModifiablePageObjectResult pageObjectResult, ImmutableArray<StructureDimensionKey> activityKeys)
	{
		// Results whose page object is not a Gantt object leave both flags as they were.
		if (pageObjectResult.PageObject is not GanttObject ganttObject) return;

		var levels = ganttObject.Structure.Swimlanes.SelectMany(x => x.Activities).Where(x => activityKeys.Contains(x.StructureKey)).Select(x => x.IndentationLevel);

		// An empty selection also lands here, since All over no levels is true. For example,
		// levels {0, 0} allow only increase, {1, 2} allow only decrease, and {0, 2} allow both.
		if (levels.All(x => x == 0))
		{
			DecreaseIsEnabled = false;
			IncreaseIsEnabled = true;
		}
		else if (levels.All(x => x > 0))
		{
			DecreaseIsEnabled = true;
			IncreaseIsEnabled = false;
		}
		else
		{
			DecreaseIsEnabled = true;
			IncreaseIsEnabled = true;
		}

		OnPropertyChanged(nameof(DecreaseIsEnabled));
		OnPropertyChanged(nameof(IncreaseIsEnabled));
	}

	private void SetIndentationLevel(PageObjectKey pageObjectKey, ImmutableArray<StructureDimensionKey> activityKeys, int level)
	{
		_commands.Bake(new SetGanttActivityIndentationLevelCommand(pageObjectKey, activityKeys, level)).Execute();
	}

	public void Dispose()
	{
		_subscription.Dispose();
	}

	public void Set(ImmutableArray<StructureDimensionKey> activityKeys, PageObjectKey pageObjectKey)
	{
		DecreaseCommand = new RelayCommand(() => SetIndentationLevel(pageObjectKey, activityKeys, 0));
		IncreaseCommand = new RelayCommand(() => SetIndentationLevel(pageObjectKey, activityKeys, 1));

		// Assigning to the SerialDisposable disposes the subscription from an earlier Set, so only
		// the latest selection updates the flags.
		_subscription.Disposable = _resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
			.Where(x => x is not null)
			.Subscribe(x => Handle(x, activityKeys));
	}
}
