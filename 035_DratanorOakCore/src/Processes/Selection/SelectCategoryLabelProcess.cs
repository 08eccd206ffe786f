/*
 * Works out the next label selection on a plot when a category-axis label or level is picked,
 * based on the current selection and a Cycle, Range or Union mode. Resolve first checks that the
 * current selection belongs to the same plot definition; if not, it starts a new selection on this
 * plot. Otherwise ResolveLabelSelection picks a generator by mode. Each generator pattern-matches
 * the type of the current ILabelSelection and builds a replacement from the stored category key
 * and axis level. A null result makes Resolve build a PlotSelection from the plot key alone. The
 * four fields are set once in the constructor and only read afterwards.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
///     A process that sets the Label selection of a given plot definition given a selection mode and category axis
///     level/key
/// </summary>
public class SelectCategoryLabelProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly StructureDimensionKey? _categoryKey; // if mode is range, then this parameter is required
    /// <summary>
    /// The axis level used for every CategoryLevelLabelSelection this process creates, including
    /// the fallback results.
    /// </summary>
    private readonly IAxisLevel _level;

    /// <summary>
    /// Picks the generator in ResolveLabelSelection; Range is only honoured when a category key is
    /// present.
    /// </summary>
    private readonly SelectionMode _mode;

    /// <summary>
    /// Compared against the current selection's plot key in Resolve and placed on every
    /// PlotSelection returned.
    /// </summary>
    private readonly PlotDefinitionKey _plotDefinitionKey;

    /// <summary>
    /// Stores the arguments without validation; a Range request with a null category key falls
    /// through to the default branch of ResolveLabelSelection.
    /// </summary>
    public SelectCategoryLabelProcess(PlotDefinitionKey plotDefinitionKey, IAxisLevel level,
        StructureDimensionKey? categoryKey, SelectionMode mode)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _level = level;
        _categoryKey = categoryKey;
        _mode = mode;
    }

    /// <summary>
    /// Cycling on a single category label moves to the clicked category when it differs, and
    /// otherwise keeps the current selection unchanged.
    /// </summary>
    private CategoryLabelSelection GenerateCycleSelectionFromCategoryLabelSelection(
        CategoryLabelSelection categoryLabelSelection)
    {
        if (_categoryKey is not null && categoryLabelSelection.CategoryKey != _categoryKey.Value)
        {
            return new CategoryLabelSelection(_categoryKey.Value);
        }

        return categoryLabelSelection;
    }

    /// <summary>
    /// A different level replaces the selection with the new level; repeating the same level
    /// narrows it to the clicked category, but only when a key exists and the axis is a
    /// CategoryAxisConfiguration.
    /// </summary>
    private ILabelSelection GenerateCycleSelectionFromCategoryLevelLabelSelection(
        CategoryLevelLabelSelection categoryLevel, PlotSelectionResult input)
    {
        if (!categoryLevel.Level.Equals(_level))
        {
            return new CategoryLevelLabelSelection(_level);
        }

        // A type pattern, so it also matches any type derived from CategoryAxisConfiguration.
        if (input.CategoryAxisConfiguration is CategoryAxisConfiguration &&
            _categoryKey is not null)
        {
            return new CategoryLabelSelection(_categoryKey.Value);
        }

        return categoryLevel;
    }

    /// <summary>
    /// Reached when the whole category axis is selected; the next step depends on whether a
    /// specific category was clicked and on the axis kind.
    /// </summary>
    private ILabelSelection GenerateCycleSelectionFromPlotCategoryLabelSelection(PlotSelectionResult input)
    {
        if (_categoryKey is null)
        {
            // We do not have a category key so we cycle between category levels.
            return new CategoryLevelLabelSelection(_level);
        }

        // If the plot has time-based category levels, then draw from top to bottom.
        if (input.CategoryAxisConfiguration is DateCategoryAxisConfiguration)
        {
            return new CategoryLevelLabelSelection(_level);
        }

        // No time-based category levels, then we jump to the selected category key.
        return new CategoryLabelSelection(_categoryKey.Value);
    }

    /// <summary>
    /// Cycle mode steps the selection one level finer or coarser, depending on the kind of
    /// selection currently held.
    /// </summary>
    private ILabelSelection GenerateCycleSelection(PlotSelectionResult input)
    {
        switch (input.PlotSelection.LabelSelection)
        {
            // These three cases share one result: with a clicked category, point-level selections
            // collapse onto that category's label. Without a key they fall to the default case.
            case DataPointLabelSelection when _categoryKey is not null: // Shift to select the category for the series
            case TotalLabelSelection when _categoryKey is not null: // Shift to select the category for the totals
            case CompositeLabelSelection c when _categoryKey is not null &&
                                                c.HasSinglePointTypes(): // Shift to select the category for the series
                return new CategoryLabelSelection(_categoryKey.Value);
            case PlotCategoryLabelSelection:
                return GenerateCycleSelectionFromPlotCategoryLabelSelection(input);
            case CategoryLevelLabelSelection p:
                return GenerateCycleSelectionFromCategoryLevelLabelSelection(p, input);
            case CategoryLabelSelection c:
                return GenerateCycleSelectionFromCategoryLabelSelection(c);
            default:
                // Covers None, Series, AllTotals, and any composite that does not qualify above.
                return new CategoryLevelLabelSelection(_level); // Reset back to category level selection
        }
    }

    /// <summary>
    /// Selects every category between the clicked one and the currently selected one, inclusive.
    /// The order is reversed because of the Reverse between the two SkipWhile calls.
    /// </summary>
    private CompositeLabelSelection GenerateRangeFromCategoryLabelSelection(
        CategoryLabelSelection categoryLabelSelection, PlotSelectionResult plotSelectionResult)
    {
        // Example: categories A,B,C,D,E, current B, clicked D. The first SkipWhile gives B,C,D,E,
        // reversing gives E,D,C,B, and the second SkipWhile gives D,C,B. If neither key is found,
        // the composite is empty.
        return plotSelectionResult.Categories
            .Select(x => x.StructureKey)
            // Categories for the prefix
            .SkipWhile(x => x != _categoryKey &&
                            x != categoryLabelSelection.CategoryKey)
            .Reverse()
            .SkipWhile(x => x != _categoryKey &&
                            x != categoryLabelSelection.CategoryKey)
            .Select(x => new CategoryLabelSelection(x))
            .ToImmutableArray<ILabelSelection>()
            .Pipe(x => new CompositeLabelSelection(x));
    }

    /// <summary>
    /// Range mode extends the current selection to span from what is selected to the clicked
    /// category, keeping the kind of labels already selected.
    /// </summary>
    private ILabelSelection GenerateRangeSelection(PlotSelectionResult input)
    {
        if (_categoryKey is null) // No category key to bind to, this shouldn't happen but we'll crack on regardless.
        {
            return new PlotCategoryLabelSelection();
        }

        switch (input.PlotSelection.LabelSelection)
        {
            case CategoryLabelSelection categoryLabelSelection:
                return GenerateRangeFromCategoryLabelSelection(categoryLabelSelection, input);
            // Spans the categories between the data point's category and the clicked one. It adds
            // data points from the first series up to the selected series, plus each category
            // label.
            case DataPointLabelSelection categoryLevel:
            {
                IEnumerable<StructureDimensionKey> existingCategoryKeys = [categoryLevel.CategoryKey];
                // The key list has one entry when both keys match, so the span collapses to that
                // single category.
                if (categoryLevel.CategoryKey != _categoryKey.Value)
                {
                    existingCategoryKeys = existingCategoryKeys.Concat([_categoryKey.Value]);
                }

                // Select based on a category key
                var categoryRange = input.Categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !existingCategoryKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingCategoryKeys.Contains(x));
                // A deferred query that is re-enumerated once per category in the loop below.
                // Example: series S1,S2,S3 with S2 selected reverses to S3,S2,S1 and skips to
                // S2,S1.
                var seriesRange = input.Series.OfType<SeriesResult>().Select(x => x.Key)
                    .Reverse()
                    .SkipWhile(x => x != categoryLevel.SeriesKey);

                var labelSelections = ImmutableArray.CreateBuilder<ILabelSelection>();
                // For each category, its data points are added first, followed by its category
                // label.
                foreach (var catKey in categoryRange)
                {
                    labelSelections.AddRange(seriesRange.Select(x => new DataPointLabelSelection(x, catKey)));
                    labelSelections.Add(new CategoryLabelSelection(catKey));
                }

                return new CompositeLabelSelection(labelSelections.ToImmutable());
            }

            // The series from the first one through the selected one, in reverse order, followed
            // by the whole-axis category selection.
            case SeriesLabelSelection seriesLabelSelection:
            {
                // Include categories before series!!

                IEnumerable<SeriesKey> seriesRange = input.Series.OfType<SeriesResult>().Select(x => x.Key)
                    .Reverse()
                    .SkipWhile(x => x != seriesLabelSelection.SeriesKey);

                var list = new List<ILabelSelection>();
                list.AddRange(seriesRange.Select(x => new SeriesLabelSelection(x)));
                list.Add(new PlotCategoryLabelSelection());

                return new CompositeLabelSelection(ImmutableCollectionsMarshal.AsImmutableArray(list.ToArray()));
            }
            
            // Total labels plus every series, in plot order, and the whole category axis.
            case AllTotalLabelsSelection allTotalLabelsSelection:
            {
                // Not reversed or trimmed, so each SeriesResult in the plot is included.
                var seriesRange = input.Series.OfType<SeriesResult>().Select(x => x.Key);
                 
                var list = new List<ILabelSelection>();
                list.Add(new AllTotalLabelsSelection());
                list.AddRange(seriesRange.Select(x => new SeriesLabelSelection(x)));
                list.Add(new PlotCategoryLabelSelection());

                return new CompositeLabelSelection(ImmutableCollectionsMarshal.AsImmutableArray(list.ToArray()));
            }

            // Like the data point case, but each category in the span gets positive and negative
            // total labels, data points for every series, and its category label.
            case TotalLabelSelection totalLabelSelection:
            {
                IEnumerable<StructureDimensionKey> existingCategoryKeys = [totalLabelSelection.CategoryKey];
                
                if (totalLabelSelection.CategoryKey != _categoryKey.Value)
                {
                    existingCategoryKeys = existingCategoryKeys.Concat([_categoryKey.Value]);;
                }

                IEnumerable<StructureDimensionKey> categoryRange = input.Categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !existingCategoryKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingCategoryKeys.Contains(x));

                IEnumerable<SeriesKey> seriesRange = input.Series.OfType<SeriesResult>().Select(x => x.Key);
                
                ImmutableArray<ILabelSelection>.Builder labelSelections = ImmutableArray.CreateBuilder<ILabelSelection>();
                foreach (StructureDimensionKey catKey in categoryRange)
                {
                    // Both total label types are added whatever the type of the original total
                    // selection.
                    labelSelections.Add(new TotalLabelSelection(catKey, TotalLabelType.Positive));
                    labelSelections.Add(new TotalLabelSelection(catKey, TotalLabelType.Negative));
                    labelSelections.AddRange(seriesRange.Select(x => new DataPointLabelSelection(x, catKey)));
                    labelSelections.Add(new CategoryLabelSelection(catKey));
                }

                return new CompositeLabelSelection(labelSelections.ToImmutable());
            }
            
            // Extends a mixed selection. The composite is summarised first, and then categories
            // and series are rebuilt using the same per-category layout as the total case.
            case CompositeLabelSelection s:
            {
                // The summary exposes the distinct category and series keys, and flags for series,
                // totals and category labels.
                CompositeLabelSelectionInfo info = CompositeLabelSelectionInfo.Create(s, input);

                IEnumerable<StructureDimensionKey> categoryRange;
                // When every category is already covered, all categories are used in plot order
                // rather than a reversed span.
                if (info.CategoryKeys.Length == input.Categories.Length)
                {
                    categoryRange = input.Categories.Select(x => x.StructureKey);
                }
                else
                {
                    // The clicked key joins the existing keys, so the span runs from the earliest
                    // to the latest of them in plot order.
                    ImmutableArray<StructureDimensionKey> existingCategoryKeys = info.CategoryKeys;
                    if (!existingCategoryKeys.Contains(_categoryKey.Value))
                    {
                        existingCategoryKeys = existingCategoryKeys.Add(_categoryKey.Value);
                    }
                    
                    categoryRange = input.Categories
                        .Select(x => x.StructureKey)
                        .SkipWhile(x => !existingCategoryKeys.Contains(x))
                        .Reverse()
                        .SkipWhile(x => !existingCategoryKeys.Contains(x));
                }
                
                IEnumerable<SeriesKey> seriesRange;
                
                // Totals take every series; otherwise the series run from the first one up to the
                // last selected one; a composite without series produces no data points.
                if (info.HasTotalLabels)
                {
                    seriesRange = input.Series.OfType<SeriesResult>().Select(x => x.Key);
                }
                else if (info.HasSeries)
                {
                    seriesRange = input.Series.OfType<SeriesResult>().Select(x => x.Key)
                        .Reverse()
                        .SkipWhile(x => !info.SeriesKeys.Contains(x));
                }
                else
                {
                    seriesRange = [];
                }

                ImmutableArray<ILabelSelection>.Builder labelSelections =
                    ImmutableArray.CreateBuilder<ILabelSelection>();
                
                // Total labels, then data points, then the category label are added per category,
                // so a category is selected whole.
                foreach (StructureDimensionKey catKey in categoryRange)
                {
                    if (info.HasTotalLabels)
                    {
                        labelSelections.Add(new TotalLabelSelection(catKey, TotalLabelType.Positive));
                        labelSelections.Add(new TotalLabelSelection(catKey, TotalLabelType.Negative));
                    }
                    
                    labelSelections.AddRange(seriesRange.Select(x => new DataPointLabelSelection(x, catKey)));
                    labelSelections.Add(new CategoryLabelSelection(catKey));
                }

                return new CompositeLabelSelection(labelSelections.ToImmutable());
            }
            default:
                return new PlotCategoryLabelSelection();
        }
    }

    /// <summary>
    /// Union with another category joins both labels. Re-picking the same category returns null, so
    /// Resolve builds a selection from the plot key alone.
    /// </summary>
    private CompositeLabelSelection? GenerateUnionFromCategoryLabelSelection(CategoryLabelSelection selection)
    {
        if (_categoryKey is not null && selection.CategoryKey != _categoryKey.Value)
        {
            return CompositeLabelSelection.Create([selection, new CategoryLabelSelection(_categoryKey.Value)]);
        }

        return null;
    }

    /// <summary>
    /// A different level is unioned with the current one. Re-picking the same level with a clicked
    /// category selects every other category.
    /// </summary>
    private CompositeLabelSelection? GenerateUnionFromCategoryLevelLabelSelection(
        CategoryLevelLabelSelection selection, PlotSelectionResult input)
    {
        if (selection.Level.Equals(_level))
        {
            // The cycle direction changes and we can be selecting all categories or a single category based on the category key if it exists.
            if (_categoryKey is not null)
            {
                // Example: categories A,B,C with B clicked yields a composite of A and C.
                return CompositeLabelSelection.Create(input.Categories
                    .Where(x => x.StructureKey != _categoryKey.Value)
                    .Select(x => new CategoryLabelSelection(x.StructureKey)));
            }

            // Same level and no category key gives null, so the selection is cleared to the plot
            // key alone.
            return null;
        }

        return CompositeLabelSelection.Create([selection, new CategoryLevelLabelSelection(_level)]);
    }

    /// <summary>
    /// Rebuilds a composite selection with the clicked category or level toggled in. It collapses
    /// the result to a single selection, or to null, when it shrinks.
    /// </summary>
    private ILabelSelection GenerateUnionFromCompositeLabelSelection(CompositeLabelSelection s,
        PlotSelectionResult input)
    {
        ImmutableArray<ILabelSelection>.Builder labelSelections =
            ImmutableArray.CreateBuilder<ILabelSelection>();

        CompositeLabelSelectionInfo info = CompositeLabelSelectionInfo.Create(s, input);

        // When the composite has no single-point types and the summary reports union series mode,
        // the result is rebuilt at whole-series granularity.
        if (!s.HasSinglePointTypes() && info.IsUnionSeriesMode(input))
        {
            if (info.HasSeries)
            {
                labelSelections.AddRange(
                    info.SeriesKeys.Select(x => new SeriesLabelSelection(x)));
            }

            // A level selection is added only when no category labels were present.
            if (!info.HasCategoryLabels)
            {
                labelSelections.Add(new CategoryLevelLabelSelection(_level));
            }

            if (info.HasTotalLabels)
            {
                labelSelections.Add(new AllTotalLabelsSelection());
            }
        }
        else
        {
            // Keeps the existing points. Each series' data points are re-created per category key,
            // and only its non-Default series label types are kept.
            if (info.HasSeries)
            {
                foreach (CompositeLabelSelectionInfo.SeriesSelectionInfo series in info.SeriesInfo)
                {
                    labelSelections.AddRange(series.CategoryKeys.Select(x =>
                        new DataPointLabelSelection(series.Key, x)));
                    labelSelections.AddRange(series.LabelTypes
                        .Where(x => x != SeriesLabelType.Default)
                        .Select(x => new SeriesLabelSelection(series.Key, x)));
                }
            }

            if (info.HasCategoryLabels)
            {
                if (_categoryKey is not null)
                {
                    // The clicked category is toggled. Example: labels {A,B} with B clicked give
                    // {A}, and with C clicked give {A,B,C}. Without a key, existing category
                    // labels are not re-added.
                    ImmutableArray<StructureDimensionKey> newCategoryKeys = info.CategoryLabelInfo
                        .Contains(_categoryKey.Value)
                        ? info.CategoryLabelInfo.Remove(_categoryKey.Value)
                        : info.CategoryLabelInfo.Add(_categoryKey.Value);
                    labelSelections.AddRange(newCategoryKeys.Select(x => new CategoryLabelSelection(x)));
                }
            }
            else
            {
                // No category labels yet, so the clicked category, or else the level, is added.
                if (_categoryKey is not null)
                {
                    labelSelections.Add(new CategoryLabelSelection(_categoryKey.Value));
                }
                else
                {
                    labelSelections.Add(new CategoryLevelLabelSelection(_level));
                }
            }

            if (info.HasTotalLabels)
            {
                labelSelections.AddRange(info.TotalLabelInfos.Select(x =>
                    new TotalLabelSelection(x.CategoryKey, x.TotalLabelType)));
            }
        }

        // Empty becomes null, so Resolve falls back to the plot key alone; a single entry is
        // returned unwrapped rather than as a one-item composite.
        if (labelSelections.IsEmpty())
        {
            return null;
        }

        if (labelSelections.Count == 1)
        {
            return labelSelections.First();
        }

        return CompositeLabelSelection.Create(labelSelections.ToImmutable());
    }

    /// <summary>
    /// A Default-type series label is joined with the level even when a category was clicked. Other
    /// series label types join the clicked category.
    /// </summary>
    private CompositeLabelSelection? GenerateUnionFromSeriesLabelSelection(SeriesLabelSelection s)
    {
        if (_categoryKey is not null)
        {
            if (s.Type == SeriesLabelType.Default)
            {
                return CompositeLabelSelection.Create([s, new CategoryLevelLabelSelection(_level)]);
            }

            return CompositeLabelSelection.Create([s, new CategoryLabelSelection(_categoryKey.Value)]);
        }

        return CompositeLabelSelection.Create([s, new CategoryLevelLabelSelection(_level)]);
    }

    /// <summary>
    /// A single total label is joined with the clicked category label, or with the level when no
    /// key exists.
    /// </summary>
    private CompositeLabelSelection? GenerateUnionFromTotalLabelSelection(TotalLabelSelection s)
    {
        if (_categoryKey is not null)
        {
            return CompositeLabelSelection.Create([s, new CategoryLabelSelection(_categoryKey.Value)]);
        }

        return CompositeLabelSelection.Create([s, new CategoryLevelLabelSelection(_level)]);
    }


    /// <summary>
    /// Union mode adds the clicked category or level to the current selection, dispatching on its
    /// type.
    /// </summary>
    private ILabelSelection GenerateUnionSelection(PlotSelectionResult input)
    {
        switch (input.PlotSelection.LabelSelection)
        {
            // Nothing was selected, so the result is just the clicked category, or the level when
            // no key exists.
            case NoneLabelSelection:
                if (_categoryKey is not null)
                {
                    return new CategoryLabelSelection(_categoryKey.Value);
                }

                return new CategoryLevelLabelSelection(_level);

            case CategoryLabelSelection categoryLabelSelection:
                return GenerateUnionFromCategoryLabelSelection(categoryLabelSelection);

            case CategoryLevelLabelSelection categoryLevelLabelSelection:
                return GenerateUnionFromCategoryLevelLabelSelection(categoryLevelLabelSelection, input);

            // With no key the whole-axis selection stays. Otherwise every category except the
            // clicked one is selected.
            case PlotCategoryLabelSelection:
                if (_categoryKey is null)
                {
                    return input.PlotSelection.LabelSelection;
                }

                return CompositeLabelSelection.Create(
                    input.Categories
                        .Where(x => x.StructureKey != _categoryKey.Value)
                        .Select(x => new CategoryLabelSelection(x.StructureKey)));

            // All total labels are kept and the level is joined, whether or not a category key
            // exists.
            case AllTotalLabelsSelection:
                return CompositeLabelSelection.Create([input.PlotSelection.LabelSelection, new CategoryLevelLabelSelection(_level)]);

            case TotalLabelSelection totalLabelSelection:
                return GenerateUnionFromTotalLabelSelection(totalLabelSelection);

            case SeriesLabelSelection seriesLabelSelection:
                return GenerateUnionFromSeriesLabelSelection(seriesLabelSelection);
            
            case CompositeLabelSelection cls:
                return GenerateUnionFromCompositeLabelSelection(cls, input);

            // Unhandled selection kinds pass through unchanged.
            default:
                return input.PlotSelection.LabelSelection;
        }
    }

    /// <summary>
    /// The mode decides the generator; a Range request without a key, and any other mode value,
    /// gives the whole-axis category selection.
    /// </summary>
    private ILabelSelection? ResolveLabelSelection(PlotSelectionResult input)
    {
        switch (_mode)
        {
            case SelectionMode.Cycle:
                return GenerateCycleSelection(input);
            case SelectionMode.Range when _categoryKey is not null:
                return GenerateRangeSelection(input);
            case SelectionMode.Union:
                return GenerateUnionSelection(input);
            default:
                return new PlotCategoryLabelSelection();
        }
    }

    /// <summary>
    /// Entry point. It yields a PlotSelection for this plot definition built from the current
    /// selection result.
    /// </summary>
    public PlotSelection Resolve(PlotSelectionResult input)
    {
        // A selection on another plot is not carried over. Only Union with a clicked category
        // starts on that category; all other cases start on the level.
        if (input.PlotSelection.PlotDefinitionKey != _plotDefinitionKey)
        {
            // For now, we won't allow changing the control key, with the exception of the union operator.
            if (_mode == SelectionMode.Union)
            {
                if (_categoryKey is not null)
                {
                    return PlotSelection.Create(_plotDefinitionKey, new CategoryLabelSelection(_categoryKey.Value));
                }

                return PlotSelection.Create(_plotDefinitionKey, new CategoryLevelLabelSelection(_level));
            }
            return PlotSelection.Create(_plotDefinitionKey, new CategoryLevelLabelSelection(_level));
        }

        // Null comes only from Union generators that clear or shrink the selection to nothing.
        ILabelSelection? res = ResolveLabelSelection(input);
        if (res is not null)
        {
            return PlotSelection.Create(_plotDefinitionKey, res);
        }

        // Builds the selection from the plot key alone when no label selection was produced.
        return PlotSelection.Create(_plotDefinitionKey);
    }
}
