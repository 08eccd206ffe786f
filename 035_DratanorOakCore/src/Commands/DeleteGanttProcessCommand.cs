/*
 * Defines a command that names a page object and the Gantt process keys to delete, and a handler
 * for it. The handler wraps a process-deletion step in a change process for that object and runs
 * it on the context. It is registered as scoped, is tracked by metrics and needs the Restructure
 * capability.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands;


[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteGanttProcessCommand, ICommandContext>))]
[TrackMetric("80358B0B-A178-46F1-9EDE-9AF129DF4D3E")]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[VisualizeProgress]
public sealed class DeleteGanttProcessCommandHandler : ICommandHandler<DeleteGanttProcessCommand, ICommandContext>
{
	public void Execute(DeleteGanttProcessCommand command, ICommandContext ctx)
	{
		var changeProcess = ChangePageObjectProcess.Create(
			command.PageObjectKey,
			new DeleteGanttProcessProcess(command.ProcessKeys));

		ctx.Run(changeProcess);
	}
}

public sealed class DeleteGanttProcessCommand
{
	/// <summary>
	/// Because of params, callers can list keys inline. Passing no keys gives an empty array, not
	/// null.
	/// </summary>
	public DeleteGanttProcessCommand(
		PageObjectKey pageObjectKey,
		params GanttProcessKey[] processKeys)
	{
		this.PageObjectKey = pageObjectKey;
		this.ProcessKeys = processKeys;
	}

	/// <summary>
	/// The private setters mean only the constructor assigns these values.
	/// </summary>
	public PageObjectKey PageObjectKey { get; private set; }

	public GanttProcessKey[] ProcessKeys { get; private set; }
}
