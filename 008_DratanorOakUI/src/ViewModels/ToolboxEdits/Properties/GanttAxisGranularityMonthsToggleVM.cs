using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	/// <summary>
	/// Toggle for the months level of the chart's date axis; its state mirrors
	/// Levels.Months.Show and a click sends an undoable command for the key given to Set.
	/// </summary>
	public sealed class GanttAxisGranularityMonthsToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		private PageObjectKey? _pageObjectKey;

		public GanttAxisGranularityMonthsToggleVM(IResultInspector resultInspector,IStatefulCommandHandlerContainer commands)
			: base(resultInspector)
		{
			_commands = commands;
			TooltipEnabled = "Hide months";
			TooltipDisabled = "Show months";
		}

		protected override void ExecuteDisabled()
		{
			// Clicks before Set has supplied a key do nothing, so no command is sent without a
			// target chart.
			if (_pageObjectKey == null)
			{
				return;
			}
			_commands.Bake(new SetGanttAxisMonthsGranularityCommand(false, _pageObjectKey.Value)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			_commands.Bake(new SetGanttAxisMonthsGranularityCommand(true, _pageObjectKey.Value)).Execute();
		}

		public void Set(PageObjectKey pageObjectKey)
		{
			_pageObjectKey = pageObjectKey;
			// The key is stored first so a click arriving right after binding already has a
			// target.
			base.Set(pageObjectKey);
		}

		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.Months.Show;
		}
	}
}
