/*
 * Sets whether Gantt date axis shading is chosen automatically. The command's Auto value goes
 * through the page object, Gantt structure and granularity level processes before the context runs
 * it.
 */
using Dratanor.Analytics;
using Dratanor.Library;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// The handler is scoped, belongs to the CommandHandlers group, and needs the Edit license
    /// capability.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("{2256C00A-2B83-49D2-A3EC-65BF69C873FB}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityShadeAutoCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetGanttAxisGranularityShadeAutoCommandHandler : ICommandHandler<SetGanttAxisGranularityShadeAutoCommand, ICommandContext>
    {
        public void Execute(SetGanttAxisGranularityShadeAutoCommand command, ICommandContext ctx)
        {
            // Only one change is made here, so the shade-auto process is passed straight to the
            // granularity level process with no composite. Auto is used as given, true or false.
            ctx.Run(
                ChangePageObjectProcess.Create<GanttObject>(
                    command.PageObjectKey,
                    new SetGanttStructureProcess(
                        new SetGanttDateAxisGranularityLevelsProcess(
                            new SetGanttAxisGranularityShadeAutoProcess(command.Auto)))));
        }
    }
}
