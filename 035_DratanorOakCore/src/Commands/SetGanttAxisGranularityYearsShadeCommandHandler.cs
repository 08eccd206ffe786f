/*
 * Works like the years-separator handler, but for the years shade. The ShowShade flag is wrapped
 * in the same chain of page-object change, Gantt structure and granularity-levels processes, and
 * that chain is run once through the context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// ShowShade is the requested shade state, and PageObjectKey picks the page object whose Gantt axis
/// is changed.
/// </summary>
public sealed record SetGanttAxisGranularityYearsShadeCommand(bool ShowShade, PageObjectKey PageObjectKey);

[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("{740FD446-C028-4291-AB62-BE0F307253E4}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityYearsShadeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttAxisGranularityYearsShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityYearsShadeCommand, ICommandContext>
{
    public void Execute(SetGanttAxisGranularityYearsShadeCommand command, ICommandContext ctx)
    {
        // Alongside the explicit shade value, the shade auto process is built with false, the same
        // pattern the separator handler uses for its own auto process.
        ctx.Run(ChangePageObjectProcess.Create(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create<DateAxisGranularity>(
            new SetGanttAxisGranularityYearsShadeProcess(command.ShowShade),
            new SetGanttAxisGranularityShadeAutoProcess(false))))));
    }
}
