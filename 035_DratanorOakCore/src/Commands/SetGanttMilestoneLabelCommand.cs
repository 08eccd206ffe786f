/*
 * Sets the label text of one milestone on a Gantt page object. The handler builds a milestone
 * label process inside a Gantt page object change and runs it. A value whose plain text is empty
 * is first swapped for an initial empty-text operation.
 */
using Dratanor.Analytics;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Commands
{
    public sealed record SetGanttMilestoneLabelCommand(
        PageObjectKey PageObjectKey,
        GanttMilestoneKey MilestoneKey,
        TextContentSetOperation Value);

    [VisualizeProgress]
    [TrackMetric("{9D0DF50C-1320-4B5E-98C3-91BB00D68355}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttMilestoneLabelCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetGanttMilestoneLabelCommandHandler
        : ICommandHandler<SetGanttMilestoneLabelCommand, ICommandContext>
    {
        /// <summary>
        /// Chooses the operation passed to the label process. If Content.ToPlainText() is null or
        /// empty, the incoming operation is dropped and TextContentSetOperation.Initial(Text.Empty)
        /// is used instead. Any other value is passed through exactly as given, including its
        /// formatting.
        /// </summary>
        private IProcess<Project, Project> GetProcess(SetGanttMilestoneLabelCommand command)
        {
            if (!string.IsNullOrEmpty(command.Value.Content.ToPlainText()))
            {
                return ChangePageObjectProcess.Create<GanttObject>(
                        command.PageObjectKey,
                        new SetGanttMilestoneLabelProcess(command.MilestoneKey, command.Value));
            }
            else
            {
                return ChangePageObjectProcess.Create<GanttObject>(
                        command.PageObjectKey,
                        new SetGanttMilestoneLabelProcess(
                            command.MilestoneKey,
                            TextContentSetOperation.Initial(Text.Empty)));
            }
        }

        /// <summary>
        /// Leaves every choice to GetProcess and runs its result once.
        /// </summary>
        public void Execute(SetGanttMilestoneLabelCommand command,
            ICommandContext ctx)
        {
            ctx.Run(GetProcess(command));
        }
    }
}
