/*
 * Turns the quarter-level shading of a Gantt date axis on or off. Execute nests a composite change
 * inside the page object, Gantt structure and granularity level processes. It then runs the result
 * through the command context.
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
    /// ShowShade is the requested shading state, and PageObjectKey selects the Gantt object.
    /// </summary>
    public sealed record SetGanttAxisGranularityQuartersShadeCommand(bool ShowShade, PageObjectKey PageObjectKey);

    /// <summary>
    /// The handler is registered as scoped for this command type and requires the Edit capability.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("{5833D185-EFBC-4181-AB73-99AF45EDABA8}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityQuartersShadeCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetGanttAxisGranularityQuartersShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityQuartersShadeCommand, ICommandContext>
    {
        public void Execute(SetGanttAxisGranularityQuartersShadeCommand command, ICommandContext ctx)
        {
            // The quarter shade value goes into one composite with a false for shade-auto. Any
            // explicit quarter shading choice therefore also turns automatic shading off.
            ctx.Run(
                ChangePageObjectProcess.Create<GanttObject>(
                    command.PageObjectKey,
                    new SetGanttStructureProcess(
                        new SetGanttDateAxisGranularityLevelsProcess(
                            CompositeProcess.Create<DateAxisGranularity>([
                                new SetGanttAxisGranularityQuartersShadeProcess(command.ShowShade),
                                new SetGanttAxisGranularityShadeAutoProcess(false)])))));
        }
    }
}
