/*
 * Handles the command that sets whether a Gantt chart's date axis shows weekend days. Execute runs
 * one nested process. The outer step finds the GanttObject by its page object key, and each inner
 * step narrows first to its structure and then to its date axis settings, where the flag is set.
 * The attributes require the Edit license capability, register the handler as scoped, and attach
 * progress display and metric tracking.
 */
using Dratanor.Analytics;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Commands;

[VisualizeProgress]
[TrackMetric("ce2e70b6-3947-4168-a892-8e10b31f3c77")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisWeekendShowDaysCommand, ICommandContext>))]
public sealed class SetGanttAxisWeekendShowDaysCommandHandler : ICommandHandler<SetGanttAxisWeekendShowDaysCommand, ICommandContext>
{
    public void Execute(SetGanttAxisWeekendShowDaysCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey,
                new SetGanttStructureProcess(
                    new SetGanttDateAxisSettingsProcess(
                        new SetGanttAxisWeekendShowDaysProcess(
                            command.ShowWeekendDays)
                    ))));
    }
}
