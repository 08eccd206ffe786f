/*
 * Defines a record that names a page object and the milestone keys to delete, and a handler for
 * it. The handler wraps a milestone-deletion process in a change process for that object and runs
 * it on the command context. It is registered as scoped and needs the Restructure licence
 * capability.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Collections.Immutable;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Equality comes from the record, and the ImmutableArray keeps the keys from changing after the
/// command is built.
/// </summary>
public sealed record DeleteGanttMilestoneCommand(
	PageObjectKey PageObjectKey,
	ImmutableArray<GanttMilestoneKey> MilestoneKeys);

[TrackMetric("561C6BEC-49C2-422D-B752-C9B4341F9788")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteGanttMilestoneCommand, ICommandContext>))]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[VisualizeProgress]
public sealed class DeleteGanttMilestoneCommandHandler : ICommandHandler<DeleteGanttMilestoneCommand, ICommandContext>
{
	public void Execute(DeleteGanttMilestoneCommand command, ICommandContext commandContext)
	{
		var changeProcess = ChangePageObjectProcess.Create(
			command.PageObjectKey,
			new DeleteGanttMilestoneProcess(command.MilestoneKeys));

		commandContext.Run(changeProcess);
	}
}
