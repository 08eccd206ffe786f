using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

using Analytics;

/// <summary>
/// Auto switches the date-axis separators of the Gantt chart identified by PageObjectKey between
/// automatic and manual.
/// </summary>
public sealed record SetGanttAxisGranularitySeparatorAutoCommand(bool Auto,
   PageObjectKey PageObjectKey);

[VisualizeProgress]
[TrackMetric("{C842A057-01EB-4D1F-935F-E95529D29A6B}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped,
   typeof(ICommandHandlerBase<SetGanttAxisGranularitySeparatorAutoCommand, ICommandContext>),
   false, "CommandHandlers", null)]
public sealed class
   SetGanttAxisGranularitySeparatorAutoCommandHandler : ICommandHandler<
      SetGanttAxisGranularitySeparatorAutoCommand, ICommandContext>
{
   public void Execute(SetGanttAxisGranularitySeparatorAutoCommand command,
      ICommandContext ctx)
   {
      // The processes nest from the outside in: the page object is resolved as a GanttObject, then
      // its structure, then its date-axis granularity levels, and only there is the separator flag
      // set.
      ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey, new SetGanttStructureProcess(
               new SetGanttDateAxisGranularityLevelsProcess(
                  new SetGanttAxisGranularitySeparatorAutoProcess(command.Auto)))));
   }
}
