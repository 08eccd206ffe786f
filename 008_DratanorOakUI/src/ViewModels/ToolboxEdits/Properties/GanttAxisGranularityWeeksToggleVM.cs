/*
 * Shows or hides the weeks level of a Gantt chart's date axis. The current flag comes from the
 * chart result, and each click bakes and runs a fresh command that sets it to true or false for
 * the stored key.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class GanttAxisGranularityWeeksToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		/// <summary>
		/// Stays null until Set. While it is null, ExecuteEnabled and ExecuteDisabled return early
		/// and no command is sent.
		/// </summary>
		private PageObjectKey? _pageObjectKey;

		public GanttAxisGranularityWeeksToggleVM(IResultInspector resultInspector,IStatefulCommandHandlerContainer commands)
			: base(resultInspector)
		{
			_commands = commands;
			TooltipEnabled = "Hide weeks";
			TooltipDisabled = "Show weeks";
		}

		protected override void ExecuteDisabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			_commands.Bake(new SetGanttAxisWeeksGranularityCommand(false, _pageObjectKey.Value)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			_commands.Bake(new SetGanttAxisWeeksGranularityCommand(true, _pageObjectKey.Value)).Execute();
		}

		/// <summary>
		/// The key is stored before it goes to the base class, so the execute methods can build
		/// commands for the same chart the state is read from.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey)
		{
			_pageObjectKey = pageObjectKey;
			base.Set(pageObjectKey);
		}

		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.Weeks.Show;
		}
	}
}
