/*
 * Shows or hides weekend days on a Gantt chart's date axis. Its state is the axis's ShowWeekends
 * flag. Each click requires a stored key, then bakes and runs a fresh command with the matching
 * flag.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class GanttAxisWeekendToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		/// <summary>
		/// Null until Set. Both execute methods return early while it is null.
		/// </summary>
		private PageObjectKey? _pageObjectKey;

		public GanttAxisWeekendToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
			: base(resultInspector)
		{
			TooltipDisabled = "Show weekends";
			TooltipEnabled = "Hide weekends";
			_commands = commands;
		}

		protected override void ExecuteDisabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			// This command takes the key first and the flag second, the reverse of the axis
			// granularity commands in these toggles.
			_commands.Bake(new SetGanttAxisWeekendShowDaysCommand(_pageObjectKey.Value, false)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}

			_commands.Bake(new SetGanttAxisWeekendShowDaysCommand(_pageObjectKey.Value, true)).Execute();
		}

		/// <summary>
		/// The key is stored before the base Set call, so clicks that follow can build commands.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey)
		{
			_pageObjectKey = pageObjectKey;
			base.Set(pageObjectKey);
		}

		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			bool? showWeekends = pageObjectResult.GanttObject.Structure.DateAxisSettings.ShowWeekends;
			return showWeekends ;
		}
	}
}
