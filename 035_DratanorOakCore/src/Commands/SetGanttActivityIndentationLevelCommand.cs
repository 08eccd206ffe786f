/*
 * Runs one change process on the Gantt page object: ChangePageObjectProcess for a GanttObject,
 * wrapping SetGanttActivityIndentationLevelProcess with the activity keys and the level passed
 * through unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Sets one indentation level on the listed activities of the Gantt chart identified by the page
/// object key.
/// </summary>
public sealed record SetGanttActivityIndentationLevelCommand(PageObjectKey PageObjectKey, ImmutableArray<StructureDimensionKey> ActivityKeys, int IndentationLevel);

[VisualizeProgress]
[Analytics.TrackMetric("{9D2D194C-1BFD-46D4-94C0-DB3E999262E1}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttActivityIndentationLevelCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttActivityIndentationLevelCommandHandler : ICommandHandler<SetGanttActivityIndentationLevelCommand, ICommandContext>
{
    public void Execute(SetGanttActivityIndentationLevelCommand command, ICommandContext ctx)
    {
        // Nothing is checked here: an empty key list or any level, including a negative one, goes
        // straight to the process.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey,
            new SetGanttActivityIndentationLevelProcess(command.ActivityKeys, command.IndentationLevel)));
    }
}
