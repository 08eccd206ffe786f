/*
 * Handles a command that sets a pattern on a Gantt object. It builds a SetGanttPatternProcess from
 * the command's target and pattern, wraps it in a ChangePageObjectProcess for the GanttObject
 * named by PageObjectKey, and runs it on the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    [VisualizeProgress]
    [TrackMetric("{7AFBEB18-8428-4691-97D5-6BF178505502}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttPatternCommand, ICommandContext>))]
    public sealed class SetGanttPatternCommandHandler : ICommandHandler<SetGanttPatternCommand, ICommandContext>
    {
        public void Execute(SetGanttPatternCommand command, ICommandContext commandContext)
        {
            // The inner process works only on the Gantt object. ChangePageObjectProcess.Create
            // lifts it to a project-level process that first finds that object by key.
            var process = ChangePageObjectProcess.Create<GanttObject>(
                command.PageObjectKey,
                new SetGanttPatternProcess(command.Target, command.Pattern)
            );

            commandContext.Run(process);
        }
    }
}
