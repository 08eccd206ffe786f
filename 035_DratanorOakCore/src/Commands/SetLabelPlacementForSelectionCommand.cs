/*
 * Sets label placement on the current selection instead of on an explicit target. Execute reads
 * the selection pipeline's last result and applies ExclusiveOrDefault to its page object
 * selections. It keeps the result only if it is a chart or table selection, turns the plot
 * selection into a label customization target, and runs a SetLabelPlacementProcess nested in a
 * ChangePlotDefinitionProcess for that target's key. A null at any step ends in
 * InvalidOperationException instead of a run.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.WebApi.Models;
using System.Reactive.Linq;
using Dratanor.Oak.Core.SelectionSystem;
using Oa = Dratanor.Analytics;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetLabelPlacementForSelectionCommand
{
    public SetLabelPlacementForSelectionCommand(ILabelPlacement labelPlacement)
    {
        LabelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
    }

    public ILabelPlacement LabelPlacement { get; }
}

/// <summary>
/// Uses the same metric identifier as SetLabelPlacementCommandHandler and adds
/// SelectedLabelCanPlace on top of the shared attributes.
/// </summary>
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelPlacementForSelectionCommand, ICommandContext>))]
[Oa::TrackMetric("3aa410d4-1635-4f53-be4d-997fce619e6f")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[SelectedLabelCanPlace]
public sealed class SetLabelPlacementForSelectionCommandHandler : ICommandHandler<SetLabelPlacementForSelectionCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;

    /// <summary>
    /// Only chart and table selection results carry a plot selection, and every other kind maps to
    /// null, which makes Execute throw.
    /// </summary>
    public static PlotSelectionResult? GetPlotSelectionResult(IPageObjectSelectionResult pageObjectSelectionResult) =>
        pageObjectSelectionResult switch
        {
            ChartObjectSelectionResult chartObjectSelectionResult => chartObjectSelectionResult.PlotSelectionResult,
            TableObjectSelectionResult tableObjectSelectionResult => tableObjectSelectionResult.PlotSelectionResult,
            _ => null
        };

    /// <summary>
    /// A null pipeline throws here, so Execute can read LastResult without checking.
    /// </summary>
    public SetLabelPlacementForSelectionCommandHandler(ISelectionPipeline selectionPipeline) =>
        _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

    /// <summary>
    /// Built from the plot selection's key and label selection; Execute later reads both its
    /// PlotDefinitionKey and its inner Target.
    /// </summary>
    private StaticCustomizationPlotTarget GetLabelStaticCustomizationTarget(PlotSelectionResult plotSelectionResult) =>
        StaticCustomizationTarget.FromSelection(plotSelectionResult.PlotSelection.PlotDefinitionKey, plotSelectionResult.PlotSelection.LabelSelection);

    public void Execute(SetLabelPlacementForSelectionCommand command, ICommandContext ctx)
    {
         // Each ?. stops the chain at the first null, so no Pipe call ever gets null. Item2 is the
         // SetLabelPlacementProcess, the unnamed second element of the tuple built one step
         // earlier.
         ProjectProcesses.ChangePlotDefinitionProcess? result = _selectionPipeline.LastResult.PageObjectSelections
             .ExclusiveOrDefault()?
             .Pipe(GetPlotSelectionResult)?
             .Pipe(GetLabelStaticCustomizationTarget)?
             .Pipe(t => (t.PlotDefinitionKey,new SetLabelPlacementProcess(command.LabelPlacement, t.Target)))
             .Pipe(x=> new ProjectProcesses.ChangePlotDefinitionProcess(x.PlotDefinitionKey, x.Item2));
        
        if(result is null)
        {
            throw new InvalidOperationException("Selection was not valid");
        }
        ctx.Run(result);
    }
}
