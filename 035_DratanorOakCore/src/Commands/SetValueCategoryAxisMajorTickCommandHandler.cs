/*
 * Handles SetValueCategoryAxisMajorTickCommand. It wraps a major-tick process built from the
 * command's value in a page-object change and runs it once on the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("DACA9325-C52F-452E-A573-9C8B4A776462")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueCategoryAxisMajorTickCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetValueCategoryAxisMajorTickCommandHandler
    : ICommandHandler<SetValueCategoryAxisMajorTickCommand, ICommandContext>
{
    public void Execute(SetValueCategoryAxisMajorTickCommand command, ICommandContext ctx)
    {
        // The change is typed to ChartObject, so the key must refer to a chart, and the process
        // applies the tick value to that object.
        var process = new ChangePageObjectProcess<ChartObject>(
            command.PageObjectKey,
            new SetValueCategoryAxisMajorTickProcess(command.MajorTick));

        ctx.Run(process);
    }
}
