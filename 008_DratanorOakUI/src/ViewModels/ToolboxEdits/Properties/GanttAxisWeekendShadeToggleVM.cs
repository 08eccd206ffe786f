/*
 * Checkmark toggle for shading weekends on a Gantt chart's date axis. Its state is the axis's
 * weekend shade flag, and both of its commands are baked once in Set.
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
	public sealed class GanttAxisWeekendShadeToggleVM : SmallCheckmarkToggleVM, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		public GanttAxisWeekendShadeToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
			: base(resultInspector, "Hide shade", "Show shade")
		{
			_commands = commands;
		}

		/// <summary>
		/// The true command goes first and the false one second. Both hold this key, so another
		/// chart needs another Set call.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey)
		{
			Set(
				pageObjectKey,
				_commands.Bake(new SetGanttAxisWeekendShadeCommand(true, pageObjectKey)),
				_commands.Bake(new SetGanttAxisWeekendShadeCommand(false, pageObjectKey)));
		}

		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			return pageObjectResult.GanttObject.Structure.DateAxisSettings.ShadeWeekends;
		}
	}
}
