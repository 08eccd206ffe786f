/*
 * Publishes whether the current selection has a label that can be placed. On subscription and on
 * each selection pipeline emission, it takes the last result's page object selections. It then
 * passes the ExclusiveOrDefault result to a plot selection result and then to a static
 * customization target. A non-null target means true, and only changes are passed on.
 */
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class SelectedLabelCanPlaceEvaluator : ISelectedLabelCanPlaceEvaluator
{
    private readonly ISelectionPipeline _selectionPipeline;

    public SelectedLabelCanPlaceEvaluator(ISelectionPipeline selectionPipeline)
        => _selectionPipeline = selectionPipeline;

    /// <summary>
    /// StartWith gives an immediate answer. LastResult is read for each emission rather than using
    /// the emitted value.
    /// </summary>
    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith([Unit.Default])
        .Select(_ => _selectionPipeline.LastResult)
        .Select(x => x.PageObjectSelections)
        .Select(CheckCanExecute)
        .DistinctUntilChanged();

    /// <summary>
    /// Any null along the conditional chain leaves the whole expression null, which gives false.
    /// </summary>
    private static bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        return
            pageObjectSelections.ExclusiveOrDefault()?
                .Pipe(GetPlotSelectionResult)?
                .Pipe(GetLabelStaticCustomizationTarget) is not null;

        // Builds the target from the plot definition key and label selection of the plot
        // selection. A null target means there is no placeable label.
        static StaticCustomizationPlotTarget? GetLabelStaticCustomizationTarget(PlotSelectionResult plotSelectionResult)
        {
            var plotSelection = plotSelectionResult.PlotSelection;

            var plotDefinitionKey = plotSelection.PlotDefinitionKey;
            var labelSelection    = plotSelection.LabelSelection;

            return StaticCustomizationTarget.FromSelection(plotDefinitionKey, labelSelection);
        }

        // Only chart and table object selections carry a plot selection result. Other page object
        // kinds give null, which makes the result false.
        static PlotSelectionResult? GetPlotSelectionResult(IPageObjectSelectionResult pageObjectSelectionResult)
        {
            return pageObjectSelectionResult switch
            {
                ChartObjectSelectionResult { PlotSelectionResult: var result } => result,
                TableObjectSelectionResult { PlotSelectionResult: var result } => result,
                _ => null
            };
        }
    }
}
