/*
 * Defines a command that names one page object, and a handler that removes its Gantt footer. The
 * handler wraps a footer-deletion process, which takes no arguments, in a change process for that
 * object and runs it. It is registered as scoped and needs the Restructure capability.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands;

public record DeleteGanttFooterCommand(PageObjectKey PageObjectKey);

[TrackMetric("{A284FD7B-4B66-4FCC-B083-2D908E393193}")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteGanttFooterCommand, ICommandContext>))]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[VisualizeProgress]
public sealed class DeleteGanttFooterCommandHandler : ICommandHandler<DeleteGanttFooterCommand, ICommandContext>
{
	public void Execute(DeleteGanttFooterCommand command, ICommandContext ctx)
	{
		// The footer process gets no key, so the page object it acts on comes from the surrounding
		// change process.
		var changeProcess = ChangePageObjectProcess.Create(
			command.PageObjectKey,
			new DeleteGanttFooterProcess());
		ctx.Run(changeProcess);
	}
}
