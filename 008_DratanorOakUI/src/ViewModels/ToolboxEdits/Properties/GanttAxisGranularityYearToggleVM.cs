/*
 * Shows or hides the years level of a Gantt chart's date axis. The toggle's state is the level's
 * show flag. Each click checks that Set has stored a key, then bakes and runs a command with true
 * for ExecuteEnabled and false for ExecuteDisabled.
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
	public sealed class GanttAxisGranularityYearToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		/// <summary>
		/// Null until Set. A click before that is ignored rather than sending a command without a
		/// chart.
		/// </summary>
		private PageObjectKey? _pageObjectKey;

		public GanttAxisGranularityYearToggleVM(IResultInspector resultInspector,IStatefulCommandHandlerContainer commands)
			: base(resultInspector)
		{
			_commands = commands;
			TooltipEnabled = "Hide years";
			TooltipDisabled = "Show years";
		}

		protected override void ExecuteDisabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			_commands.Bake(new SetGanttAxisYearGranularityCommand(false, _pageObjectKey.Value)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			_commands.Bake(new SetGanttAxisYearGranularityCommand(true, _pageObjectKey.Value)).Execute();
		}

		/// <summary>
		/// Keeps the key for the execute methods, then lets the base class use it for reading
		/// state.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey)
		{
			_pageObjectKey = pageObjectKey;
			base.Set(pageObjectKey);
		}

		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.Years.Show;
		}
	}
}
