/*
 * Toggles automatic separators across the date axis levels of a Gantt chart. Its state is the
 * levels' automatic separator flag, and its commands are made once in Set.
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
	public sealed class GanttAxisGranularitySeparatorAutoToggleVM : SmallAutoToggleVM, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		public GanttAxisGranularitySeparatorAutoToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
			: base(resultInspector, "Disable automatic separators", "Enable automatic separators")
		{
			_commands = commands;
		}
		/// <summary>
		/// Both commands are baked here for this key, the one carrying true before the one carrying
		/// false. They keep the key they were baked with, so moving the toggle to another chart
		/// needs another Set call.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey)
		{
			Set(
				pageObjectKey,
				_commands.Bake(new SetGanttAxisGranularitySeparatorAutoCommand(true, pageObjectKey)),
				_commands.Bake(new SetGanttAxisGranularitySeparatorAutoCommand(false, pageObjectKey)));
		}
		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.AutomaticSeparators;
		}
	}
}
