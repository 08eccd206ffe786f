/*
 * Toggles automatic shades across the date axis levels of a Gantt chart. Its state is read from
 * the levels' automatic shade flag, and it hands the base class two ready-made commands that set
 * that flag.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class GanttAxisGranularityShadeAutoToggleVM : SmallAutoToggleVM, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		public GanttAxisGranularityShadeAutoToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
			: base(resultInspector, "Disable automatic shade", "Enable automatic shade")
		{
			_commands = commands;
		}
		/// <summary>
		/// The true command is passed first and the false one second, both baked now for the given
		/// key. They keep that key, so pointing the toggle at another chart means calling Set
		/// again.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey)
		{
			Set(
				pageObjectKey,
				_commands.Bake(new SetGanttAxisGranularityShadeAutoCommand(true, pageObjectKey)),
				_commands.Bake(new SetGanttAxisGranularityShadeAutoCommand(false, pageObjectKey)));
		}
		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.AutomaticShades;
		}
	}
}
