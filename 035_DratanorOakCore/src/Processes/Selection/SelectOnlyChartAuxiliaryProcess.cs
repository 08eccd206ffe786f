/*
 * Updates a plot's auxiliary selection after a click on one auxiliary, in one of three ways chosen
 * by the stored mode. Union toggles the clicked key within the current selection. Range adds every
 * auxiliary that lies inside the category and series span covered by the current selection plus
 * the clicked one. Any other mode selects the clicked key alone. Each path hands its keys to
 * AuxiliarySelectionModule.MergeSelections and, when that yields null, falls back to a single
 * selection of the clicked auxiliary.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SelectionSystem.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyChartAuxiliaryProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly AuxiliaryType _auxiliaryType;
    /// <summary>
    /// _mode decides which path Resolve takes; _auxiliaryType is used only to build the fallback
    /// single selection.
    /// </summary>
    private readonly SelectionMode _mode;
    private readonly ModifierAuxiliaryKey _modifierAuxiliaryKey;
    private readonly PlotDefinitionKey _plotDefinitionKey;

    public SelectOnlyChartAuxiliaryProcess(
        PlotDefinitionKey plotDefinitionKey,
        AuxiliaryType type,
        ModifierAuxiliaryKey modifierAuxiliaryKey,
        SelectionMode mode)
    {
        _auxiliaryType = type;
        _mode = mode;
        _modifierAuxiliaryKey = modifierAuxiliaryKey;
        _plotDefinitionKey = plotDefinitionKey;
    }

    /// <summary>
    /// Returns the selected keys plus, when the click is clustered or stacked, every auxiliary of
    /// that kind whose endpoints fall inside the selection's span. The clicked auxiliary is already
    /// in selectedAuxiliaries, so its own endpoints widen the span.
    /// </summary>
    private IEnumerable<ModifierAuxiliaryKey> CreateRangeSelectionFromKeysAndAuxiliaryType(
        IEnumerable<IModifierAuxiliary> selectedAuxiliaries,
        IModifierAuxiliary clickedAuxiliary,
        ImmutableArray<IModifierAuxiliary> allAuxiliaries,
        PlotSelectionResult plotSelectionResult)
    {
        switch (clickedAuxiliary)
        {
            case IClusteredModifierAuxiliary clustered:
            {
                var existingCategoryKeys = selectedAuxiliaries.OfType<IClusteredModifierAuxiliary>()
                    .SelectMany(x => new[] { x.FromCategory, x.ToCategory })
                    .ToImmutableArray();
                var existingSeriesKeys = selectedAuxiliaries.OfType<IClusteredModifierAuxiliary>()
                    .SelectMany(x => new[] { x.FromSeries, x.ToSeries })
                    .ToImmutableArray();
                // SkipWhile, Reverse, SkipWhile trims the plot's ordered categories to the stretch
                // from the first to the last category named by a selected endpoint, inclusive. The
                // order comes out reversed, which Contains ignores. Example: categories A,B,C,D,E
                // with A–B selected and D clicked give keys A,B,D and span A..D, so an auxiliary
                // from C to D joins but one ending at E does not.
                var permittedCategories = plotSelectionResult.Categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !existingCategoryKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingCategoryKeys.Contains(x));
                // Series are trimmed the same way, using only SeriesResult entries, so a clustered
                // auxiliary must fit inside both spans.
                var permittedSeries = plotSelectionResult.Series.OfType<SeriesResult>()
                    .Select(x => x.Key)
                    .SkipWhile(x => !existingSeriesKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingSeriesKeys.Contains(x));
                // Selected auxiliaries of other kinds stay in through the first half of Concat,
                // and Distinct drops keys that are both selected and in the span.
                return selectedAuxiliaries
                    .Concat(allAuxiliaries.OfType<IClusteredModifierAuxiliary>()
                        .Where(x => permittedCategories.Contains(x.FromCategory)
                                    && permittedCategories.Contains(x.ToCategory)
                                    && permittedSeries.Contains(x.FromSeries)
                                    && permittedSeries.Contains(x.ToSeries)
                        ))
                    .Select(x => x.Key)
                    .Distinct();
            }
            case IStackedModifierAuxiliary stacked:
            {
                var existingKeys = selectedAuxiliaries.OfType<IStackedModifierAuxiliary>()
                    .SelectMany(x => new[] { x.FromCategory, x.ToCategory })
                    .ToImmutableArray();
                var permittedCategories = plotSelectionResult.Categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !existingKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingKeys.Contains(x));
                return selectedAuxiliaries
                    .Concat(allAuxiliaries.OfType<IStackedModifierAuxiliary>()
                        .Where(x => permittedCategories.Contains(x.FromCategory)
                                    && permittedCategories.Contains(x.ToCategory)))
                    .Select(x => x.Key)
                    .Distinct();
            }
            // Other auxiliary kinds get no expansion: only the current keys and the clicked one.
            default:
                return selectedAuxiliaries.Select(x => x.Key);
        }
    }

    private PlotSelection CreateRangeSelection(PlotSelectionResult input)
    {
        // A missing selection or plot definition gives an empty sequence instead of null, so the
        // lookups below run on empty input.
        var currentRangeSelectedAuxiliaries =
            input.PlotSelection.AuxiliarySelections?.ResolveAuxiliaryKeys(input.PlotDefinitionResult?.PlotDefinition) ??
            Enumerable.Empty<ModifierAuxiliaryKey>();
        var allAuxiliaries = input.PlotDefinitionResult?.PlotDefinition.Auxiliaries ??
                             ImmutableArray<IModifierAuxiliary>.Empty;
        var clickedAuxiliary = allAuxiliaries.FirstOrDefault(x => x.Key == _modifierAuxiliaryKey);
        // A clicked key that is not among the plot's auxiliaries leaves the incoming selection
        // unchanged.
        if (clickedAuxiliary == null)
            return input.PlotSelection;

        // Current keys are mapped back to auxiliaries; a key with no match becomes null from
        // FirstOrDefault. ExceptNulls then runs after Distinct, and Pipe passes the sequence to
        // the expansion helper.
        var rangeSelects = currentRangeSelectedAuxiliaries
            .Select(x => allAuxiliaries.FirstOrDefault(y => y.Key == x))
            .Append(clickedAuxiliary)
            .Distinct()
            .ExceptNulls()
            .Pipe(x => CreateRangeSelectionFromKeysAndAuxiliaryType(x, clickedAuxiliary, allAuxiliaries, input));
        var match = AuxiliarySelectionModule.MergeSelections(rangeSelects, input) ??
                    new SingleAuxiliarySelection(_auxiliaryType, _modifierAuxiliaryKey);
        return PlotSelection.Create(_plotDefinitionKey, match);
    }

    public PlotSelection CreateUnionSelection(PlotSelectionResult input)
    {
        if (input.PlotDefinitionResult?.PlotDefinition is not { } plotDefinition)
            return input.PlotSelection;

        var existingAuxiliaryKeys =
            input.PlotSelection.AuxiliarySelections?.ResolveAuxiliaryKeys(plotDefinition) ??
            Enumerable.Empty<ModifierAuxiliaryKey>();

        // Toggle: a selected key is removed, all occurrences of it, otherwise it is appended. For
        // example, {a,b} with b clicked gives {a}, and with c clicked gives {a,b,c}.
        if (existingAuxiliaryKeys.Any(x => x == _modifierAuxiliaryKey))
            existingAuxiliaryKeys = existingAuxiliaryKeys.Where(x => x != _modifierAuxiliaryKey);
        else
            existingAuxiliaryKeys = existingAuxiliaryKeys.Append(_modifierAuxiliaryKey);

        // If MergeSelections returns null here, the fallback selects the clicked auxiliary alone,
        // whichever way the toggle went.
        var match = AuxiliarySelectionModule.MergeSelections(existingAuxiliaryKeys, input) ??
                    new SingleAuxiliarySelection(_auxiliaryType, _modifierAuxiliaryKey);
        return PlotSelection.Create(_plotDefinitionKey, match);
    }

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        if (_mode == SelectionMode.Union)
            return CreateUnionSelection(input);
        if (_mode == SelectionMode.Range)
            return CreateRangeSelection(input);

        IEnumerable<ModifierAuxiliaryKey> keys = [_modifierAuxiliaryKey];
        var match = AuxiliarySelectionModule.MergeSelections(keys, input) ??
                    new SingleAuxiliarySelection(_auxiliaryType, _modifierAuxiliaryKey);
        return PlotSelection.Create(_plotDefinitionKey, match);
    }
}
