/*
 * Turns a request to show or hide the years separator on a Gantt date axis into one nested process
 * and runs it through the command context. The handler keeps no state.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttAxisGranularityYearsSeparatorCommand(bool ShowSeparator, PageObjectKey PageObjectKey);

/// <summary>
/// The handler is registered with a scoped lifestyle under ICommandHandlerBase for this command,
/// and requires the Edit license capability.
/// </summary>
[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("{BDEA334A-1BA8-4576-A301-D235778C2901}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityYearsSeparatorCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttAxisGranularityYearsSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityYearsSeparatorCommand, ICommandContext>
{
    public void Execute(SetGanttAxisGranularityYearsSeparatorCommand command, ICommandContext ctx)
    {
        // The composite over DateAxisGranularity pairs the explicit years-separator value with a
        // separator auto process built with false, not with no argument as in the weeks and year
        // handlers.
        ctx.Run(ChangePageObjectProcess.Create(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create<DateAxisGranularity>(
            new SetGanttAxisGranularityYearsSeparatorProcess(command.ShowSeparator),
            new SetGanttAxisGranularitySeparatorAutoProcess(false))))));
    }
}
