/*
 * Resets the row structure of a table object: the handler wraps a new ResetRowStructureProcess in
 * a ChangePageObjectProcess typed to TableObject, targets the command's page object key, and runs
 * it through the command context, requiring the Edit license capability.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class ResetRowStructureCommand(
    PageObjectKey pageObjectKey)
{
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
}

[VisualizeProgress]
[TrackMetric("24da8172-c011-4eee-a429-e6d046fee07d")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetRowStructureCommandHandler :
    ICommandHandler<ResetRowStructureCommand, ICommandContext>
{
    public void Execute(
        ResetRowStructureCommand command,
        ICommandContext ctx)
    {
        // A new process instance is created for every Execute call.
        var process = new ResetRowStructureProcess();
        var projectProcess = new ChangePageObjectProcess<TableObject>(
            command.PageObjectKey,
            process
        );
        ctx.Run(projectProcess);
    }
}
