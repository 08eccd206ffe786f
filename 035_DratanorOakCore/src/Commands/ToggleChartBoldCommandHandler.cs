/*
 * Applies a font-weight change to the selected label of a chart. It finds the chart's selection
 * result for the command's page object and turns the plot selection into a static customization
 * target. It then asks ResolveNextValue for the weight and runs it as a change on that
 * ChartObject. This class is registered as a scoped handler for ToggleChartBoldCommand.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("CE891DCE-0A9C-4280-9515-7352C2967510")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ToggleChartBoldCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed partial class ToggleChartStaticBoldCommandHandler(ISelectionPipeline selectionPipeline) : ICommandHandler<ToggleChartBoldCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

    public void Execute(ToggleChartBoldCommand command, ICommandContext ctx)
    {
        // The handler uses only the pipeline's last stored result. If there is no chart result for
        // this key, or no plot selection, it ends without changing anything.
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<ChartObjectSelectionResult>(command.PageObjectKey);
        if (selectionResult is null) return;

        // get the selected target
        var target = selectionResult.PlotSelectionResult?.PlotSelection?.Pipe(x => StaticCustomizationTarget.FromSelection(x.PlotDefinitionKey, x.LabelSelection));
        if (target is null) return;
        var targetLabel = target.Target;

        // get the next value
        var nextValue = ResolveNextValue(targetLabel, selectionResult.ChartObjectResult);

        // Wrapping in ChangePageObjectProcess applies the font-weight process to the ChartObject
        // with the same key.
        ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectStaticFontWeightProcess(nextValue, targetLabel)));
    }
}
