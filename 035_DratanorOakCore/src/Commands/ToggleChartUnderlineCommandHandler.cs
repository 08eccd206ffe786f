/*
 * Defines a command that names one page object, and a scoped handler for it that changes the
 * underline of the selected chart label. The handler resolves the chart's last selection result
 * into a static customization target from its plot selection. It gets the next underline value
 * from ResolveNextValue and runs it as a ChartObject change.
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

/// <summary>
/// Holds only the target page object's key, which is read-only after construction.
/// </summary>
public sealed class ToggleChartUnderlineCommand
{
    public ToggleChartUnderlineCommand(PageObjectKey pageObjectKey)
    {
        PageObjectKey = pageObjectKey;
    }

    public PageObjectKey PageObjectKey { get; }
}

[VisualizeProgress]
[TrackMetric("19246006-A4D8-424D-8495-66A7B581E8E0")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ToggleChartUnderlineCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed partial class ToggleChartStaticUnderlineCommandHandler(ISelectionPipeline selectionPipeline) : ICommandHandler<ToggleChartUnderlineCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

    public void Execute(ToggleChartUnderlineCommand command, ICommandContext ctx)
    {
        // Only the pipeline's last result is consulted. A missing chart result for this key ends
        // the command early.
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<ChartObjectSelectionResult>(command.PageObjectKey);
        if (selectionResult is null) return;

        // get the selected target
        var target = selectionResult.PlotSelectionResult?.PlotSelection?.Pipe(x => StaticCustomizationTarget.FromSelection(x.PlotDefinitionKey, x.LabelSelection));
        // A null target means there was no usable plot or label selection, so no process runs.
        if (target is null) return;
        var targetLabel = target.Target;

        // get the next value
        var nextValue = ResolveNextValue(targetLabel, selectionResult.ChartObjectResult);

        ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectStaticFontUnderlineProcess(nextValue, targetLabel)));
    }
}
