/*
 * Defines a record that names a page object and the Gantt bracket keys to remove, and a handler
 * for it. The handler wraps a bracket-deletion process in a change process for that page object
 * and runs it. It is registered as scoped and needs the Restructure licence capability.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Collections.Immutable;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// ImmutableArray keeps the key set fixed once the command exists.
/// </summary>
public sealed record DeleteGanttBracketCommand(
	PageObjectKey PageObjectKey,
	ImmutableArray<GanttBracketKey> BracketKeys);

[TrackMetric("{F85C4EE2-3998-4FFB-84A0-32F6DD57E776}")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteGanttBracketCommand, ICommandContext>))]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[VisualizeProgress]
public sealed class DeleteGanttBracketCommandHandler: ICommandHandler<DeleteGanttBracketCommand, ICommandContext>
{
	public void Execute(DeleteGanttBracketCommand command, ICommandContext commandContext)
		=> commandContext.Run(ChangePageObjectProcess.Create(command.PageObjectKey, new DeleteGanttBracketProcess(command.BracketKeys)));
}
