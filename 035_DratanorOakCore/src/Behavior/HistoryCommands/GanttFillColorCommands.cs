/*
 * Turns a request to change the fill color of a Gantt page object into one process run through the
 * command context. The command only keeps its three constructor arguments. The handler reads them
 * back, builds a SetGanttFillColorProcess from the target and the color, and passes it with the
 * page object key to ChangePageObjectProcess.Create.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	/// <summary>
	/// Immutable value holder: the constructor sets all three values once, and only get-only
	/// properties expose them.
	/// </summary>
	public sealed class SetGanttFillColorCommand
	{
		public SetGanttFillColorCommand(IColorPointer color, IStaticCustomizationTarget target, PageObjectKey pageObjectKey)
		{
			Color = color;
			Target = target;
			PageObjectKey = pageObjectKey;
		}

		public IColorPointer Color { get; }
		public PageObjectKey PageObjectKey { get; }
		public IStaticCustomizationTarget Target { get; }
	}

	[VisualizeProgress]
	[TrackMetric("{0E3B02C2-3875-4EB2-8605-A76BE8BDBA14}")]
	public sealed class SetGanttFillColorCommandHandler : ICommandHandler<SetGanttFillColorCommand, ICommandContext>
	{
		public void Execute(SetGanttFillColorCommand command, ICommandContext ctx)
		{
			// The key selects the object to change, and the GanttObject type argument fixes the
			// object type. The fill process is wrapped inside that page object change instead of
			// running alone.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey,
				new SetGanttFillColorProcess(command.Target, command.Color)));
		}
	}
}
