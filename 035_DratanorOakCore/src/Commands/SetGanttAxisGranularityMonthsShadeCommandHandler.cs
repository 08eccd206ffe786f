/*
 * Turns the month-level shading of a Gantt date axis on or off. Execute wraps a two-step change in
 * the page object, Gantt structure and granularity level processes, then hands the whole chain to
 * the context. The chain is addressed to the object named by the command's key.
 */
using Dratanor.Analytics;
using Dratanor.Library;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// ShowShade is the requested state, and PageObjectKey names the Gantt object to change.
    /// </summary>
    public sealed record SetGanttAxisGranularityMonthsShadeCommand(bool ShowShade, PageObjectKey PageObjectKey);

    /// <summary>
    /// The handler is registered as scoped for its command type, needs the Edit capability, and
    /// reports under its own metric id.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("{46D8D62C-0E88-4DC7-A9E5-9E6180BFD697}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityMonthsShadeCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetGanttAxisGranularityMonthsShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityMonthsShadeCommand, ICommandContext>
    {
        public void Execute(SetGanttAxisGranularityMonthsShadeCommand command, ICommandContext ctx)
        {
            // The shade value and a false for the shade-auto process are listed together in one
            // composite. Setting month shading by hand therefore also switches shading out of auto
            // mode.
            ctx.Run(
                ChangePageObjectProcess.Create<GanttObject>(
                    command.PageObjectKey,
                    new SetGanttStructureProcess(
                        new SetGanttDateAxisGranularityLevelsProcess(
                            CompositeProcess.Create<DateAxisGranularity>([
                                new SetGanttAxisGranularityMonthsShadeProcess(command.ShowShade),
                                new SetGanttAxisGranularityShadeAutoProcess(false)])))));
        }
    }
}
