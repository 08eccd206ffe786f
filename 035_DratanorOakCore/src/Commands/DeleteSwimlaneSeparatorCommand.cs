using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Defines a command to delete a swimlane separator (blank line) from a specific Gantt page object in the project.
/// </summary>
public sealed class DeleteSwimlaneSeparatorCommand(PageObjectKey pageObjectKey, params GanttSwimlaneKey[] swimlaneKeys)
{
    /// <summary>
    /// Gets the <see cref="PageObjectKey"/> of the target Gantt page object that contains the swimlane separator to be deleted.
    /// </summary>
    public PageObjectKey PageObjectKey { get; private set; } = pageObjectKey;

    /// <summary>
    /// Gets the keys of the swimlanes whose separators (blank lines) should be removed.
    /// </summary>
    public GanttSwimlaneKey[] SwimlaneKeys { get; private set; } = swimlaneKeys;
}

/// <summary>
/// Command handler to delete a swimlane separator. 
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("2132BE82-9BE0-4E5A-B7E3-466EE798A44F")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteSwimlaneSeparatorCommand, ICommandContext>))]
public sealed class DeleteSwimlaneSeparatorCommandHandler : ICommandHandler<DeleteSwimlaneSeparatorCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(DeleteSwimlaneSeparatorCommand command, ICommandContext ctx)
        => ctx.Run(
            ChangePageObjectProcess.Create<GanttObject>(
                command.PageObjectKey,
                new DeleteGanttSwimlaneSeparatorProcess(command.SwimlaneKeys)
            )
        );
}
