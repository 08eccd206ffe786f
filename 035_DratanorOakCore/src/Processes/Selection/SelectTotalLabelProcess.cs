/*
 * Computes the next label selection for one plot when a single total label is chosen, named by a
 * category key and a positive or negative type, under one of four selection modes. Resolve checks
 * the plot key, ResolveLabelSelection dispatches on the mode, and each Generate method maps the
 * current label selection held in the incoming PlotSelectionResult to a new one. Range mode spans
 * categories and series in the order the result lists them, while Union mode adds the chosen total
 * to, or removes it from, what is already selected. A null from the union helpers makes Resolve
 * build a PlotSelection with no label selection. Instances hold only their four constructor values
 * and compare equal on them.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;


namespace Dratanor.Oak.Core.Processes.Selection;


/// <summary>
/// Equals and GetHashCode cover all four fields, so two processes built with the same arguments are
/// interchangeable.
/// </summary>
public class SelectTotalLabelProcess : IProcess<PlotSelectionResult, PlotSelection>, IEquatable<SelectTotalLabelProcess>
{
    /// <summary>
    /// _categoryKey and _type together name the one target total label; the Generate methods
    /// compare incoming TotalLabelSelection values against this pair.
    /// </summary>
    private readonly StructureDimensionKey _categoryKey;
    private readonly SelectionMode _mode;
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly TotalLabelType _type;


    public SelectTotalLabelProcess(PlotDefinitionKey plotDefinitionKey, StructureDimensionKey categoryKey, TotalLabelType type, SelectionMode mode)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _categoryKey = categoryKey;
        _type = type;
        _mode = mode;
    }


    /// <summary>
    /// Categories are taken in plot order, trimmed up to the first of the two keys, reversed, and
    /// trimmed again, so the span runs from the later key back to the earlier one. Example:
    /// categories A,B,C,D,E with the existing total at B and the target at D give E,D,C,B after the
    /// first trim and reverse, then D,C,B.
    /// </summary>
    private CompositeLabelSelection GenerateRangeFromTotalLabelSelection(TotalLabelSelection totalLabelSelection, PlotSelectionResult plotSelectionResult)
    {
        var categoryKeys = plotSelectionResult.Categories.Select(x => x.StructureKey)
            .SkipWhile(x => x != _categoryKey && x != totalLabelSelection.CategoryKey)
            .Reverse()
            .SkipWhile(x => x != _categoryKey && x != totalLabelSelection.CategoryKey);

        // When both ends share the type, the range holds only totals of that type.
        if (totalLabelSelection.Type == _type)
        {
            return categoryKeys.Select(x => new TotalLabelSelection(x, _type))
                .ToImmutableArray<ILabelSelection>()
                .Pipe(x => new CompositeLabelSelection(x));
        }

        // With differing types each category in the span gets both totals, the positive ones
        // listed first.
        return categoryKeys.Select(x => new TotalLabelSelection(x, TotalLabelType.Positive))
            .Union(categoryKeys.Select(x => new TotalLabelSelection(x, TotalLabelType.Negative)))
            .ToImmutableArray<ILabelSelection>()
            .Pipe(x => new CompositeLabelSelection(x));
    }


    /// <summary>
    /// From a data point, category, all-totals, another total or a composite of single point types
    /// the result is the target total; the target itself is kept; any other selection, none and
    /// series labels included, becomes all totals, so a later call reaches the target.
    /// </summary>
    private ILabelSelection GenerateSelectionCycle(ILabelSelection labelSelection)
    {
        // , otherwise DataPoint,Category,AllTotal, if TotalMatching, else AllTotal
        switch (labelSelection)
        {
            case DataPointLabelSelection:
            case CategoryLabelSelection:
            case AllTotalLabelsSelection:
            // The guard sends a total for a different category or type to the target; a total
            // matching both falls through to the next case.
            case TotalLabelSelection ts when ts.CategoryKey != _categoryKey || ts.Type != _type:
            case CompositeLabelSelection cs when cs.HasSinglePointTypes():
                return new TotalLabelSelection(_categoryKey, _type);

            // Only the target total itself reaches here, since the guarded case above took every
            // other total.
            case TotalLabelSelection:
                return labelSelection;

            default:
                return new AllTotalLabelsSelection();
        }
    }


    /// <summary>
    /// None becomes all totals and a different total becomes the target; everything else, the
    /// target itself and all totals included, is returned unchanged.
    /// </summary>
    private ILabelSelection GenerateSelectionDirect(ILabelSelection labelSelection)
    {
        switch (labelSelection)
        {
            case NoneLabelSelection:
                return new AllTotalLabelsSelection();

            case TotalLabelSelection ts when ts.CategoryKey != _categoryKey || ts.Type != _type:
                return new TotalLabelSelection(_categoryKey, _type);

            default:
                return labelSelection;
        }
    }


    /// <summary>
    /// Extends the current selection toward the target, covering every category between the current
    /// anchor and _categoryKey. The category-scoped cases repeat the trim, reverse, trim pattern of
    /// GenerateRangeFromTotalLabelSelection, so their spans run from the later key back to the
    /// earlier one.
    /// </summary>
    private ILabelSelection GenerateSelectionRange(PlotSelectionResult plotSelectionResult)
    {
        var s = plotSelectionResult.PlotSelection.LabelSelection;

        switch (s)
        {
            // With nothing selected there is no anchor, so the range is just the target.
            case NoneLabelSelection:
                return new TotalLabelSelection(_categoryKey, _type);

            case TotalLabelSelection ts:
                return GenerateRangeFromTotalLabelSelection(ts, plotSelectionResult);

            case DataPointLabelSelection dp:
            {
                // The span endpoints are the data point's category and the target category; the
                // target is added only when it differs, so the list holds one or two keys.
                IEnumerable<StructureDimensionKey> existingCategoryKeys = [dp.CategoryKey];

                if (dp.CategoryKey != _categoryKey)
                {
                    existingCategoryKeys = existingCategoryKeys.Concat([_categoryKey]);
                }

                var categoryKeys = plotSelectionResult.Categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !existingCategoryKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingCategoryKeys.Contains(x));

                var seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>()
                    .Select(x => x.Key);

                // Series order is flipped for a negative target, so the trim below keeps the data
                // point's series and those after it in plot order for a positive target, or those
                // before it for a negative one. If dp.SeriesKey is not among the series, nothing
                // is kept and each category gets only its two totals.
                if (_type == TotalLabelType.Negative)
                {
                    seriesKeys = seriesKeys.Reverse();
                }

                seriesKeys = seriesKeys.SkipWhile(x => x != dp.SeriesKey);

                var result = ImmutableArray.CreateBuilder<ILabelSelection>();

                // Each category in the span contributes its data points for the kept series, then
                // its positive and its negative total.
                foreach (var cx in categoryKeys)
                {
                    result.AddRange(
                        seriesKeys.Select(x => new DataPointLabelSelection(x, cx))
                    );

                    result.Add(new TotalLabelSelection(cx, TotalLabelType.Positive));
                    result.Add(new TotalLabelSelection(cx, TotalLabelType.Negative));
                }

                return new CompositeLabelSelection(result.ToImmutable());
            }

            // Uses the same directional series trim as the data point case, but as whole series
            // labels, and ends with all totals rather than per-category ones.
            case SeriesLabelSelection sr:
            {
                var seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>()
                    .Select(x => x.Key);

                if (_type == TotalLabelType.Negative)
                {
                    seriesKeys = seriesKeys.Reverse();
                }

                seriesKeys = seriesKeys.SkipWhile(x => x != sr.SeriesKey);

                // The collection initializer adds AllTotalLabelsSelection after the series labels
                // given to the constructor, so it is the last entry.
                var result = new List<ILabelSelection>(seriesKeys.Select(x => new SeriesLabelSelection(x)))
                {
                    new AllTotalLabelsSelection()
                };
                
                return new CompositeLabelSelection(ImmutableCollectionsMarshal.AsImmutableArray(result.ToArray()));
            }

            // Like the data point case, but every series is kept and each category also carries
            // its category label ahead of its data points.
            case CategoryLabelSelection cs:
            {
                // categoryKeys = [startCategory-endCategory
                // seriesKeys = Series

                IEnumerable<StructureDimensionKey> existingCategoryKeys = [cs.CategoryKey];

                if (cs.CategoryKey != _categoryKey)
                {
                    existingCategoryKeys = existingCategoryKeys.Concat([_categoryKey]);
                }

                var categoryKeys = plotSelectionResult.Categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !existingCategoryKeys.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !existingCategoryKeys.Contains(x));

                var seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>()
                    .Select(x => x.Key);


                var result = ImmutableArray.CreateBuilder<ILabelSelection>();

                foreach (var cx in categoryKeys)
                {
                    result.Add(new CategoryLabelSelection(cx));

                    result.AddRange(
                        seriesKeys.Select(x => new DataPointLabelSelection(x, cx))
                    );

                    result.Add(new TotalLabelSelection(cx, TotalLabelType.Positive));
                    result.Add(new TotalLabelSelection(cx, TotalLabelType.Negative));
                }

                return new CompositeLabelSelection(result.ToImmutable());
            }

            // A plot category label widens to the whole plot: the plot category label, a label for
            // each series in plot order, and all totals.
            case PlotCategoryLabelSelection _:
            {
                // Range -> Entire Category

               var seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>()
                   .Select(x => x.Key);

               var result = new List<ILabelSelection>
               {
                   new PlotCategoryLabelSelection()
               };

               result.AddRange(
                   seriesKeys.Select(x => new SeriesLabelSelection(x))
               );

               result.Add(new AllTotalLabelsSelection());

               return new CompositeLabelSelection(ImmutableCollectionsMarshal.AsImmutableArray(result.ToArray()));
            }

            // The span comes from what the composite already holds, read through
            // CompositeLabelSelectionInfo, and is filled in the same per-category layout as the
            // cases above.
            case CompositeLabelSelection cls:
            {
                var info = CompositeLabelSelectionInfo.Create(cls, plotSelectionResult);

                IEnumerable<StructureDimensionKey> categoryKeys;

                // When the composite covers as many categories as the plot has, the span is every
                // category in forward plot order with no trimming.
                if (info.CategoryKeys.Length == plotSelectionResult.Categories.Length)
                {
                    // All categories => zero change.

                    categoryKeys = plotSelectionResult.Categories.Select(x => x.StructureKey);
                }
                else
                {
                    // Otherwise the composite's categories plus the target category form the
                    // endpoint set, and the span runs between the outermost of them.
                    ImmutableArray<StructureDimensionKey> existingCategoryKeys = info.CategoryKeys;

                    if (!existingCategoryKeys.Contains(_categoryKey))
                    {
                        existingCategoryKeys = existingCategoryKeys.Add(_categoryKey);
                    }

                    categoryKeys = plotSelectionResult.Categories
                        .Select(x => x.StructureKey)
                        .SkipWhile(x => !existingCategoryKeys.Contains(x))
                        .Reverse()
                        .SkipWhile(x => !existingCategoryKeys.Contains(x));
                }

                IEnumerable<SeriesKey> seriesKeys;

                // With category labels every series is kept; with series but no category labels
                // the directional trim is used; with neither, only totals are produced.
                if (info.HasCategoryLabels)
                {
                    seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>()
                        .Select(x => x.Key);
                }
                else if (info.HasSeries)
                {
                    seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>()
                        .Select(x => x.Key);

                    if (_type == TotalLabelType.Negative)
                    {
                        seriesKeys = seriesKeys.Reverse();
                    }

                    // Trims to the first series, in the flipped or plain order, that the composite
                    // holds, keeping it and all that follow in that order.
                    seriesKeys = seriesKeys.SkipWhile(x => !info.SeriesKeys.Contains(x));
                }
                else
                {
                    seriesKeys = Array.Empty<SeriesKey>();
                }

                var result = ImmutableArray.CreateBuilder<ILabelSelection>();

                foreach (var cx in categoryKeys)
                {
                    if (info.HasCategoryLabels)
                    {
                        result.Add(new CategoryLabelSelection(cx));
                    }

                    result.AddRange(
                        seriesKeys.Select(x => new DataPointLabelSelection(x, cx))
                    );

                    result.Add(new TotalLabelSelection(cx, TotalLabelType.Positive));
                    result.Add(new TotalLabelSelection(cx, TotalLabelType.Negative));
                }

                return new CompositeLabelSelection(result.ToImmutable());
            }
        }

        // Reached for label selections no case handles, such as all totals or category level
        // labels.
        return NoneLabelSelection.Instance;
    }


    /// <summary>
    /// Turns all totals into an explicit list that leaves out only the target total. Example:
    /// categories A,B,C and a positive target on B give negatives A,B,C followed by positives A,C,
    /// five entries.
    /// </summary>
    private CompositeLabelSelection GenerateUnionFromAllTotalLabelsSelection(PlotSelectionResult input)
    {
        return CompositeLabelSelection.Create(
            input.Categories
                .Where(x => _type != TotalLabelType.Negative || (_type == TotalLabelType.Negative && x.StructureKey != _categoryKey))
                .Select(x => new TotalLabelSelection(x.StructureKey, TotalLabelType.Negative))
                .Union(
                    input.Categories
                        .Where(x => _type != TotalLabelType.Positive || (_type == TotalLabelType.Positive && x.StructureKey != _categoryKey))
                        .Select(x => new TotalLabelSelection(x.StructureKey, TotalLabelType.Positive))
                )
        );
    }


    /// <summary>
    /// Series-mode composites, as judged by info.IsUnionSeriesMode and the absence of single point
    /// types, are rebuilt from series labels, a plot category label and all totals; otherwise each
    /// point-level entry is kept and only the target total is toggled. Returns null when nothing
    /// remains, the sole entry when one remains, and a composite otherwise.
    /// </summary>
    private ILabelSelection GenerateUnionFromCompositeLabelSelection(
        CompositeLabelSelection s,
        PlotSelectionResult input)
    {
        var total = ImmutableArray.CreateBuilder<ILabelSelection>();

        var info = CompositeLabelSelectionInfo.Create(s, input);

        if (!s.HasSinglePointTypes() && info.IsUnionSeriesMode(input))
        {
            // If categories are specified, add plot categories (items) and all totals.

            if (info.HasSeries)
            {
                total.AddRange(info.SeriesKeys.Select(x => new SeriesLabelSelection(x)));
            }

            if (info.HasCategoryLabels)
            {
                total.Add(new PlotCategoryLabelSelection());
            }

            // All totals is added only when the composite held no total labels, so a composite
            // that already had totals comes back without any.
            if (!info.HasTotalLabels)
            {
                total.Add(new AllTotalLabelsSelection());
            }
        }
        else
        {
            // if SL, a category union is easier
            if (info.HasSeries)
            {
                foreach (var series in info.SeriesInfo)
                {
                    total.AddRange(
                        series.CategoryKeys.Select(x => new DataPointLabelSelection(series.Key, x))
                    );

                    // Default series labels are dropped; only the other series label types are
                    // carried over.
                    total.AddRange(
                        series.LabelTypes
                            .Where(x => x != SeriesLabelType.Default)
                            .Select(x => new SeriesLabelSelection(series.Key, x))
                    );
                }
            }

            if (info.HasCategoryLabels)
            {
                total.AddRange(info.CategoryLabelInfo.Select(x => new CategoryLabelSelection(x)));
            }

            if (info.HasTotalLabels)
            {
                // If current item exists, extend range.

                if (info.TotalLabelInfos.Any(x => x.CategoryKey == _categoryKey && x.TotalLabelType == _type))
                {
                    // The target is present, so it is left out while every other total is kept,
                    // which deselects it.
                    total.AddRange(
                        info.TotalLabelInfos.Where(x => x.CategoryKey != _categoryKey || (x.CategoryKey == _categoryKey && x.TotalLabelType != _type))
                            .Select(x => new TotalLabelSelection(x.CategoryKey, x.TotalLabelType))
                    );
                }
                else
                {
                    total.AddRange(
                        info.TotalLabelInfos.Select(x => new TotalLabelSelection(x.CategoryKey, x.TotalLabelType))
                    );

                    // If current item does not exist, add item to collection
                    total.Add(new TotalLabelSelection(_categoryKey, _type));
                }
            }
            else
            {
                // A composite with no totals gains the target as its only total.
                total.Add(new TotalLabelSelection(_categoryKey, _type));
            }
        }

        // Null from here makes Resolve emit a PlotSelection without a label selection.
        if (total.IsEmpty())
        {
            return null;
        }

        // A single remaining entry is returned bare rather than wrapped in a composite.
        if (total.Count == 1)
        {
            return total.First();
        }

        return CompositeLabelSelection.Create(total.ToImmutable());
    }


    /// <summary>
    /// A default series label is paired with all totals; any other series label type is paired with
    /// just the target total.
    /// </summary>
    private CompositeLabelSelection GenerateUnionFromSeriesLabelSelection(SeriesLabelSelection s)
    {
        if (s.Type == SeriesLabelType.Default)
        {
            return CompositeLabelSelection.Create(s, new AllTotalLabelsSelection());
        }

        return CompositeLabelSelection.Create(s, new TotalLabelSelection(_categoryKey, _type));
    }


    private CompositeLabelSelection GenerateUnionFromTotalLabelSelection(TotalLabelSelection s)
    {
        // Choosing the already selected total returns null, which Resolve turns into a selection
        // without labels.
        if (s.CategoryKey == _categoryKey && s.Type == _type)
        {
            return null;  // Redundant
        }

        return CompositeLabelSelection.Create(s, new TotalLabelSelection(_categoryKey, _type));
    }


    /// <summary>
    /// Category level and plot category labels are paired with all totals instead of the single
    /// target; selections not listed are returned as they are.
    /// </summary>
    private ILabelSelection GenerateUnionSelection(PlotSelectionResult input)
    {
        if (input.PlotSelection.LabelSelection is NoneLabelSelection)
        {
            return new TotalLabelSelection(_categoryKey, _type);
        }
        return input.PlotSelection.LabelSelection switch
        {
            TotalLabelSelection ts => GenerateUnionFromTotalLabelSelection(ts),
            AllTotalLabelsSelection => GenerateUnionFromAllTotalLabelsSelection(input),
            CategoryLabelSelection st => CompositeLabelSelection.Create(st, new TotalLabelSelection(_categoryKey, _type)),

            CategoryLevelLabelSelection cs => CompositeLabelSelection.Create(cs, new AllTotalLabelsSelection()),
            PlotCategoryLabelSelection cs => CompositeLabelSelection.Create(cs, new AllTotalLabelsSelection()),

            SeriesLabelSelection sl => GenerateUnionFromSeriesLabelSelection(sl),
            DataPointLabelSelection ds => CompositeLabelSelection.Create(ds, new TotalLabelSelection(_categoryKey, _type)),

            CompositeLabelSelection cs => GenerateUnionFromCompositeLabelSelection(cs, input),

            _ => input.PlotSelection.LabelSelection
        };
    }


    /// <summary>
    /// A mode value outside the four handled ones selects all totals.
    /// </summary>
    private ILabelSelection ResolveLabelSelection(PlotSelectionResult input)
    {
        return _mode switch
        {
            SelectionMode.Cycle => GenerateSelectionCycle(input.PlotSelection.LabelSelection),
            SelectionMode.Direct => GenerateSelectionDirect(input.PlotSelection.LabelSelection),
            SelectionMode.Range => GenerateSelectionRange(input),
            SelectionMode.Union => GenerateUnionSelection(input),
            _ => new AllTotalLabelsSelection()
        };
    }


    /// <summary>
    /// Compares all four constructor values, after the reference and null checks.
    /// </summary>
    public bool Equals(SelectTotalLabelProcess other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other is null) return false;

        return _categoryKey.Equals(other._categoryKey) && _mode == other._mode && _plotDefinitionKey.Equals(other._plotDefinitionKey) && _type.Equals(other._type);
    }


    public override bool Equals(object obj)
    {
        return Equals(obj as SelectTotalLabelProcess);
    }


    /// <summary>
    /// Enum fields are cast to int and combined with the same fields Equals compares, so equal
    /// instances hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(_categoryKey, (int)_mode, _plotDefinitionKey, (int)_type);
    }


    /// <summary>
    /// Produces the PlotSelection that replaces the one held in input.
    /// </summary>
    public PlotSelection Resolve(PlotSelectionResult input)
    {
        // A selection for another plot is not merged: union mode starts with only the target
        // total, every other mode with all totals.
        if (input.PlotSelection.PlotDefinitionKey != _plotDefinitionKey)
        {
            return _mode == SelectionMode.Union
                ? PlotSelection.Create(_plotDefinitionKey, new TotalLabelSelection(_categoryKey, _type))
                : PlotSelection.Create(_plotDefinitionKey, new AllTotalLabelsSelection());
        }

        var labelSelection = ResolveLabelSelection(input);

        // A null label selection, which only the union helpers return, yields a PlotSelection
        // carrying only the plot key.
        return labelSelection != null ? PlotSelection.Create(_plotDefinitionKey, labelSelection) : PlotSelection.Create(_plotDefinitionKey);
    }
}
