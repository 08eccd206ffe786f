/*
 * Carries a border line style for one Gantt object and applies it as a single process run through
 * the command context. The handler nests a border-style process, built from the target and the
 * style, inside a page-object change process that is keyed by PageObjectKey and typed to
 * GanttObject.
 */
using Dratanor.Analytics;
using Dratanor.Elements.Primitives;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// This is a positional record, so equality compares the style, target and key by value.
/// </summary>
public sealed record SetGanttBorderStyleCommand(Line BorderStyle, IStaticCustomizationTarget Target, PageObjectKey PageObjectKey)
{
}

[TrackMetric("{EF6107B9-4A23-49F0-934D-B50F7169A479}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttBorderStyleCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttBorderStyleCommandHandler : ICommandHandler<SetGanttBorderStyleCommand, ICommandContext>
{
    public void Execute(SetGanttBorderStyleCommand command, ICommandContext commandContext)
    {
        commandContext.Run(ProjectProcesses.ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey,
            new SetGanttObjectBorderStyleProcess(command.Target, command.BorderStyle)));
    }
}
