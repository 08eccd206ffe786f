/*
 * Defines a sealed positional record carrying a label placement, a styling target and a page
 * object key. Its handler runs SetGanttLabelPlacementProcess for the Gantt object at that key.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttLabelPlacementCommand(ILabelPlacement LabelPlacement, Modification.Styling.IStaticCustomizationTarget Target, DocumentModel.PageObjectKey PageObjectKey);

[VisualizeProgress]
[TrackMetric("F2CEBE7D-7A8F-4FA1-AA05-6615DDF88181")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttLabelPlacementCommand, ICommandContext>))]
public sealed class SetGanttLabelPlacementCommandHandler : ICommandHandler<SetGanttLabelPlacementCommand, ICommandContext>
{
    public void Execute(SetGanttLabelPlacementCommand command, ICommandContext ctx)
    {
        // Builds the generic ChangePageObjectProcess with its constructor rather than the Create
        // factory used by the other Gantt handlers; the label process takes the placement before
        // the target.
        ctx.Run(new ChangePageObjectProcess<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttLabelPlacementProcess(command.LabelPlacement, command.Target)));
    }
}
