/*
 * Sets or clears the label of one bar in a Gantt page object. GetProcess chooses the operation to
 * apply by checking the requested text, and Execute runs the resulting page-object change through
 * the context.
 */
#region

using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

#endregion

namespace Dratanor.Oak.Core.Commands.Gantt;

public sealed record SetGanttBarLabelCommand(PageObjectKey PageObjectKey, GanttBarKey BarKey, TextContentSetOperation Value);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttBarLabelCommand, ICommandContext>))]
[TrackMetric("{0D2A1BB3-D969-45DA-9605-EA9FD3520F2C}")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class SetGanttBarLabelCommandHandler : ICommandHandler<SetGanttBarLabelCommand, ICommandContext>
{
	private IProcess<Project, Project> GetProcess(SetGanttBarLabelCommand command)
	{
		// If the content's plain text is null or empty, for example content that reduces to "",
		// the requested operation is dropped. An Initial operation with Text.Empty is applied in
		// its place, so the bar gets an empty label rather than the given operation.
		if (!string.IsNullOrEmpty(command.Value.Content.ToPlainText()))
		{
			return ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey,
				new SetGanttBarLabelProcess(command.BarKey, command.Value));
		}

		return ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey,
			new SetGanttBarLabelProcess(command.BarKey, TextContentSetOperation.Initial(Text.Empty)));
	}

	public void Execute(SetGanttBarLabelCommand command, ICommandContext commandContext)
	{
		commandContext.Run(GetProcess(command));
	}
}
