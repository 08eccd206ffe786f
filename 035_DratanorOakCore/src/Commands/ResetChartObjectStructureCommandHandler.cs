/*
 * Resets a chart object by running a ResetChartObjectStructureProcess inside a
 * ChangePageObjectProcess typed to ChartObject, so the process is applied to the page object named
 * by the command's PageObjectKey; the handler keeps no state and returns nothing.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("ed04d808-a982-445c-bbf6-c8d51254ee6b")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[CanResetAllSeries]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetChartObjectStructureCommandHandler :
    ICommandHandler<ResetChartObjectStructureCommand, ICommandContext>
{
    public void Execute(ResetChartObjectStructureCommand command, ICommandContext commandContext) =>
        commandContext.Run(new ChangePageObjectProcess<ChartObject>(
            command.PageObjectKey,
            new ResetChartObjectStructureProcess()));
}
