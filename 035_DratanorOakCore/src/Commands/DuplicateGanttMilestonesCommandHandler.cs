/*
 * Handles a milestone-duplication command. It wraps a DuplicateGanttMilestonesProcess, built from
 * the injected cloner, the customization service and the command's milestones and index delta, in
 * a change-page-object process typed for GanttObject, then runs that through the context. Unlike
 * the bracket handler, it pushes nothing to a selection pipeline.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[Analytics.TrackMetric("1f8d7584-d3b2-46f4-bf51-9fa7f60e7efe")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicateGanttMilestonesCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DuplicateGanttMilestonesCommandHandler(
   IUniqueCloner<GanttMilestone> ganttMilestoneUniqueCloner,
   ICustomizationDuplication customizationDuplication
) : ICommandHandler<DuplicateGanttMilestonesCommand, ICommandContext>
{
   private readonly ICustomizationDuplication _customizationDuplication = customizationDuplication;
   private readonly IUniqueCloner<GanttMilestone> _ganttMilestoneUniqueCloner = ganttMilestoneUniqueCloner;

   public void Execute(DuplicateGanttMilestonesCommand command, ICommandContext ctx)
   {
      Processes.ProjectProcesses.ChangePageObjectProcess<GanttObject> changePageObjectProcess =
         Processes.ProjectProcesses.ChangePageObjectProcess.Create(
            command.PageObjectKey,
            new DuplicateGanttMilestonesProcess(
               _ganttMilestoneUniqueCloner,
               _customizationDuplication,
               command.Milestones,
               command.DeltaActivityIndex
            )
         );

      // Running the process is the handler's only effect, and nothing is returned or selected
      // after it.
      ctx.Run(changePageObjectProcess);
   }
}
