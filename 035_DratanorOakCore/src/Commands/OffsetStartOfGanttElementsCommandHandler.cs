/*
 * Applies a command's start-date offsets to one Gantt object. The command's Gantt process keys and
 * dates go into an OffsetStartOfGanttElementsProcess. That process is scoped to the command's page
 * object key through ChangePageObjectProcess.Create<GanttObject>, and the result is run through
 * the command context.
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
    /// Handler for <see cref="OffsetStartOfGanttElementsCommand"/> commands.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("fd004356-7849-4dce-9943-70123f435f58")]
    public sealed class OffsetStartOfGanttElementsCommandHandler : ICommandHandler<OffsetStartOfGanttElementsCommand, ICommandContext>
    {
        /// <inheritdoc />
        public void Execute(OffsetStartOfGanttElementsCommand command, ICommandContext ctx)
        {
            // The key and date pairs are forwarded without change. An empty list or repeated keys
            // are not checked for at this point.
            ChangePageObjectProcess<GanttObject> bulk = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, 
                new OffsetStartOfGanttElementsProcess(command.Processes));
            ctx.Run(bulk);
        }
    }
}
