/*
 * Sets or clears the label of one bracket in a Gantt object. GetProcess picks the text operation
 * and wraps it in a page-object change process keyed by PageObjectKey, and Execute runs that
 * process through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;


namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttBracketLabelCommand(PageObjectKey PageObjectKey, GanttBracketKey BracketKey, TextContentSetOperation Value)
{
}

[TrackMetric("{3A973CE2-C68B-4EFC-AC49-BCEA39C75EE8}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttBracketLabelCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttBracketLabelCommandHandler : ICommandHandler<SetGanttBracketLabelCommand, ICommandContext>
{
    private IProcess<Project, Project> GetProcess(SetGanttBracketLabelCommand command)
    {
        // Label content is judged by its plain-text form. If that form is null or empty, the
        // incoming operation is dropped and an initial empty text is set instead, so content with
        // no plain text clears the label rather than being stored.
        if(!string.IsNullOrEmpty(command.Value.Content.ToPlainText()))
        {
            return ProjectProcesses.ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey,
            new SetGanttBracketLabelProcess(command.BracketKey, command.Value));
        }
        else
        {
            return ProjectProcesses.ChangePageObjectProcess.Create<GanttObject>(
                command.PageObjectKey,
                new SetGanttBracketLabelProcess(command.BracketKey, TextContentSetOperation.Initial(Text.Empty)));
        }
    }

    public void Execute(SetGanttBracketLabelCommand command, ICommandContext commandContext)
    {
        commandContext.Run(GetProcess(command));
    }
}
