/*
 * Streams whether the value axis tied to the current selection has any scale setting off automatic
 * and so can be reset. Each selection change rereads the pipeline's latest result, resolves a
 * value axis key from it, and checks that axis's min, max and major modes.
 */
using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Dynamic.Settings;
using AtKey = Dratanor.Oak.Core.Modification.Modifiers.ValueAxisKey;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class SelectedValueAxisCanResetScaleEvaluator : ISelectedValueAxisCanResetScaleEvaluator
{
    private readonly IResultInspector _resultInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public SelectedValueAxisCanResetScaleEvaluator(
        ISelectionPipeline selectionPipeline,
        IResultInspector resultInspector)
    {
        _selectionPipeline = selectionPipeline;
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// StartWith yields a first value at subscription without waiting for a selection change. The
    /// emitted item is discarded in favour of LastResult, and DistinctUntilChanged drops repeats so
    /// subscribers see only changes.
    /// </summary>
    public IObservable<bool> CanExecute =>
        _selectionPipeline.Select(_ => Unit.Default).StartWith(Unit.Default)
            .Select(_ => _selectionPipeline.LastResult)
            .Select(x => x.PageObjectSelections)
            .Select(CheckCanExecute)
            .DistinctUntilChanged();

    /// <summary>
    /// False when no settings are found. True as soon as any of min, max or major is in a mode
    /// other than Automatic, e.g. min Automatic but max set otherwise gives true.
    /// </summary>
    private bool CanResetValueAxis(AtKey valueAxisKey)
    {
        var valueAxisSettings = _resultInspector.FindValueAxisSettings(valueAxisKey)?.ValueAxisSettings;
        if (valueAxisSettings is null) return false;

        if (valueAxisSettings.MinValue.Mode is not AxisValueMode.Automatic) return true;
        if (valueAxisSettings.MaxValue.Mode is not AxisValueMode.Automatic) return true;
        if (valueAxisSettings.MajorValue.Mode is not SettingMode.Automatic) return true;

        return false;
    }


    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        var valueAxisKey = GetValueAxisKey(pageObjectSelections);
        if (valueAxisKey is null) return false;
        return CanResetValueAxis(valueAxisKey.Value);
    }

    /// <summary>
    /// Prefers a selected value axis, then a selected clipping line's axis. Only when neither gives
    /// a key and the category axis is selected does it fall back to a radar plot's value axis
    /// settings, yielding null if the plot is not radar.
    /// </summary>
    private AtKey? GetValueAxisKey(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        var plotSelection = pageObjectSelections.ExclusiveOrDefault()?.PlotSelectionResult?.PlotSelection;
        var valueAxisKey = plotSelection?.ValueAxisSelection?.ValueAxisKey ?? plotSelection?.ClippingLineSelection?.ValueAxisKey;
        if (valueAxisKey is null && plotSelection?.CategoryAxisSelected is true)
        {
            var plotDefinition = _resultInspector.FindPlotDefinition(plotSelection.PlotDefinitionKey)?.PlotDefinition as Chart.RadarPlotDefinition;
            if (plotDefinition is not null)
            {
                var valueAxisSettings = plotDefinition.ValueAxisSettings.ExclusiveOrDefault();
                if (valueAxisSettings is null) return null;
                return valueAxisSettings.Key;
            }
        }

        return valueAxisKey;
    }
}
