/*
 * Resets the column structure of a table object: the handler wraps a new
 * ResetColumnStructureProcess in a ChangePageObjectProcess typed to TableObject, targets the page
 * object key carried by the command, and runs it through the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Immutable: the key is fixed at construction and names the table the process is applied to.
/// </summary>
public sealed class ResetColumnStructureCommand(
    PageObjectKey pageObjectKey)
{
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
}

[VisualizeProgress]
[TrackMetric("c776b225-7006-4430-aafb-c864ef9fca25")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetColumnStructureCommandHandler :
    ICommandHandler<ResetColumnStructureCommand, ICommandContext>
{
    public void Execute(
        ResetColumnStructureCommand command,
        ICommandContext ctx)
    {
        var process = new ResetColumnStructureProcess();
        var projectProcess = new ChangePageObjectProcess<TableObject>(
            command.PageObjectKey,
            process
        );
        ctx.Run(projectProcess);
    }
}
