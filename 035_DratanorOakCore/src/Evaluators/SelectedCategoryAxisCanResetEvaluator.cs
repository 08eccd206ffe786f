/*
 * Publishes whether the category axis of the selected plot has settings that can be reset. On
 * subscription and on each selection pipeline emission, it reads the pipeline's last result and
 * resolves a plot definition key from the page object selections. It then looks up the plot
 * definition through the result inspector and checks its category axis for manual settings. A
 * missing key, plot definition or category axis gives false, and only changes in the answer are
 * passed on.
 */
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class SelectedCategoryAxisCanResetEvaluator : ISelectedCategoryAxisCanResetEvaluator
{
    private readonly IResultInspector _resultInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public SelectedCategoryAxisCanResetEvaluator(
        ISelectionPipeline selectionPipeline,
        IResultInspector resultInspector
    )
        => (_selectionPipeline, _resultInspector) = (selectionPipeline, resultInspector);

    /// <summary>
    /// StartWith gives an answer at subscription. LastResult is read instead of the emitted value,
    /// and the result is recomputed on each emission.
    /// </summary>
    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith([Unit.Default])
        .Select(_ => _selectionPipeline.LastResult)
        .Select(x => x.PageObjectSelections)
        .Select(CheckCanExecute)
        .DistinctUntilChanged();

    /// <summary>
    /// Only date and value category axes can be reset. Any other axis type gives false.
    /// </summary>
    private static bool CanResetAxis(ICategoryAxisSettings axis)
    {
        return axis switch
        {
            DateCategoryAxisSettings dateCategoryAxisSettings => CheckCanResetDateAxis(dateCategoryAxisSettings),
            ValueCategoryAxisSettings valueCategoryAxisSettings => CheckCanResetValueAxis(valueCategoryAxisSettings),
            _ => false
        };

        // A date axis can be reset if its granularity is manual or either bound is in manual mode.
        // Otherwise it gives false.
        static bool CheckCanResetDateAxis(DateCategoryAxisSettings settings)
        {
            if (settings.Granularity is ManualDateCategoryAxisGranularity)
                return true;

            if (settings.MinValue.Mode is AxisValueMode.Manual)
                return true;

            if (settings.MaxValue.Mode is AxisValueMode.Manual)
                return true;

            return false;
        }

        // A value axis can be reset if its major value or either bound is in manual mode.
        static bool CheckCanResetValueAxis(ValueCategoryAxisSettings settings)
        {
            if (settings.MajorValue.Mode is SettingMode.Manual)
                return true;

            if (settings.MinValue.Mode is AxisValueMode.Manual)
                return true;

            if (settings.MaxValue.Mode is AxisValueMode.Manual)
                return true;

            return false;
        }
    }

    /// <summary>
    /// If the selection gives no key, or the plot definition has no category axis, the result is
    /// false before any axis check runs.
    /// </summary>
    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        var possiblePlotDefinitionKey = ResolvePlotDefinitionKeyFromSelection(pageObjectSelections);

        if (possiblePlotDefinitionKey is not { } plotDefinitionKey)
            return false;

        var possibleAxis = GetAxis(plotDefinitionKey);

        if (possibleAxis is not { } axis)
            return false;

        return CanResetAxis(axis);
    }

    /// <summary>
    /// Gives null when the inspector finds no plot definition, or when the definition does not
    /// implement IPlotDefinitionWithCategoryAxis.
    /// </summary>
    private ICategoryAxisSettings? GetAxis(PlotDefinitionKey plotDefinitionKey)
    {
        return _resultInspector.FindPlotDefinition(plotDefinitionKey)?.PlotDefinition is IPlotDefinitionWithCategoryAxis
            categoryAxisDefinition
            ? categoryAxisDefinition.CategoryAxis
            : null;
    }

    /// <summary>
    /// The key is null whenever ExclusiveOrDefault or PlotSelectionResult gives null.
    /// </summary>
    private static PlotDefinitionKey? ResolvePlotDefinitionKeyFromSelection(
        ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        return pageObjectSelections.ExclusiveOrDefault()?.PlotSelectionResult?.PlotDefinitionKey;
    }
}
