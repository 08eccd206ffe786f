/*
 * Applies a command's end-date offsets to one Gantt object. The command's list of Gantt process
 * keys and dates is wrapped in an OffsetEndOfGanttElementsProcess. That process is scoped to the
 * command's page object key through ChangePageObjectProcess.Create<GanttObject>, and the result is
 * run through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handler for <see cref="OffsetEndOfGanttElementsCommand"/> commands.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("e77cf6a0-54c5-40f0-a5ca-69596d325de6")]
    public sealed class OffsetEndOfGanttElementsCommandHandler : ICommandHandler<OffsetEndOfGanttElementsCommand, ICommandContext>
    {
        /// <inheritdoc />
        public void Execute(OffsetEndOfGanttElementsCommand command, ICommandContext ctx)
        {
            // The key and date pairs are passed on exactly as given. This handler does no checking
            // for an empty list or repeated keys.
            ChangePageObjectProcess<GanttObject> bulk = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, 
                new OffsetEndOfGanttElementsProcess(command.Processes));
            ctx.Run(bulk);
        }
    }
}
