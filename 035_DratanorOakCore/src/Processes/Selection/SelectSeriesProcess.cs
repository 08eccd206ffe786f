/*
 * Computes the next plot selection after a click on one series at one category. It maps a
 * PlotSelectionResult (the current PlotSelection plus the plot's series and category lists) to a
 * new PlotSelection. Resolve first checks that the current selection belongs to the same plot
 * definition and otherwise starts over from a per-type default. For the same plot it dispatches on
 * Mode (Cycle, Direct, Range, Union) and then on SelectionType (Point, Line, RadarCategory,
 * ScatterPoint) to one generator, which pattern-matches the current ISeriesSelection and returns a
 * new one. The instance holds only the clicked keys, mode and type, so it keeps no state between
 * calls.
 */
namespace Dratanor.Oak.Core.Processes.Selection;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ISeriesSelection = Dratanor.Oak.Core.SelectionSystem.ISeriesSelection;

/// <summary>
/// Each instance describes one click: the series and category that were hit, and the plot they
/// belong to. Mode sets how the click combines with the current selection, and SelectionType sets
/// which kind of plot element was hit.
/// </summary>
public sealed class SelectSeriesProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    /// <summary>
    /// Per-series view of a CompositeSeriesSelection used by the line union: the series key with
    /// its distinct selected category keys. This lets a click toggle categories for one series
    /// while the other series are copied through.
    /// </summary>
    private record SeriesSelectionInfo(SeriesKey SeriesKey, ImmutableArray<StructureDimensionKey> CategoryKeys);

    /// <summary>
    /// Defaults the selection type to Point, so callers that omit it get the plain point behaviour
    /// in every mode.
    /// </summary>
    public SelectSeriesProcess(SeriesKey seriesKey, PlotDefinitionKey plotDefinitionKey, StructureDimensionKey categoryKey, SelectionMode mode)
      : this(seriesKey, plotDefinitionKey, categoryKey, mode, SeriesSelectionType.Point)
    {
    }

    public SelectSeriesProcess(SeriesKey seriesKey, PlotDefinitionKey plotDefinitionKey, StructureDimensionKey categoryKey, SelectionMode mode, SeriesSelectionType selectionType)
    {
        SeriesKey = seriesKey;
        PlotDefinitionKey = plotDefinitionKey;
        CategoryKey = categoryKey;
        Mode = mode;
        SelectionType = selectionType;
    }

    /// <summary>
    /// The clicked category; the scatter generators reuse it as the data point key.
    /// </summary>
    public StructureDimensionKey CategoryKey { get; }

    /// <summary>
    /// Chooses the generator family in ResolveSeriesSelection; a value outside the four handled
    /// modes falls back to selecting the whole clicked series.
    /// </summary>
    public SelectionMode Mode { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    /// <summary>
    /// Chooses the per-type generator inside each mode, and also the starting selection that
    /// ResolveDefault builds when the plot definition changes.
    /// </summary>
    public SeriesSelectionType SelectionType { get; }

    public SeriesKey SeriesKey { get; }

    /// <summary>
    /// Builds the cross product of categories and series as segment selections, category-major:
    /// categories [c1,c2] and series [A,B] give A:c1, B:c1, A:c2, B:c2, wrapped in one
    /// CompositeSeriesSelection. An empty input on either side gives an empty composite.
    /// </summary>
    private static CompositeSeriesSelection GenerateCompositeSelection(IEnumerable<StructureDimensionKey> categoryKeys, IEnumerable<SeriesKey> seriesKeys)
    {
        return categoryKeys.SelectMany(c => seriesKeys.Select(s => new SeriesSegmentSelection(s, c))).ToImmutableArray().Pipe(x => new CompositeSeriesSelection(x));
    }

    /// <summary>
    /// Extends the current selection to a contiguous block in plot order for Point and Line types,
    /// and serves as the fallback for radar ranges whose selection holds no segments. The block
    /// covers the outermost of the clicked and existing keys, with everything in between filled in.
    /// </summary>
    private ISeriesSelection GenerateLineAndPointSelectionRange(PlotSelectionResult input)
    {
        switch (input.PlotSelection.SeriesSelection)
        {
            case MultiSeriesSelection multiSelect:
                var existingSeriesKeys = multiSelect.Selections.Distinct();
                // Trims the plot's series list from both ends up to the first key that is either
                // the clicked series or already selected, leaving the covering span. Example:
                // series A,B,C,D with B selected and D clicked gives B,C,D; after the single
                // Reverse the span comes out as D,C,B.
                var seriesKeys = input.Series.OfType<SeriesResult>().Select(x => x.Key).SkipWhile(x => x != SeriesKey && !existingSeriesKeys.Contains(x))
                  .Reverse()
                  .SkipWhile(x => x != SeriesKey && !existingSeriesKeys.Contains(x));
                return MultiSeriesSelection.Create(seriesKeys.ToImmutableArray());
            case SeriesSegmentSelection segmentSelect:
                // Collects the category keys the block must cover: the existing segment's category
                // and the clicked one. The HashSet drops the duplicate when both are the same.
                var existingCategoryKeys = new HashSet<StructureDimensionKey>() { segmentSelect.CategoryKey };
                if (CategoryKey != segmentSelect.CategoryKey)
                {
                    existingCategoryKeys.Add(CategoryKey);
                }

                // A line segment also covers the category after the clicked one, so the range
                // reaches the far end of the clicked segment.
                if (SelectionType == SeriesSelectionType.Line)
                {
                    var nextKey = GetNextCategoryKey(CategoryKey, input);
                    if (nextKey.HasValue && !existingCategoryKeys.Contains(nextKey.Value))
                    {
                        existingCategoryKeys.Add(nextKey.Value);
                    }
                }

                // Expands the collected categories into their covering span of the plot's
                // categories, then pairs that span with the series span between the existing and
                // the clicked series.
                var categories = GetCategoryKeys(input, existingCategoryKeys);
                seriesKeys = input.Series.OfType<SeriesResult>().Select(x => x.Key).SkipWhile(x => x != SeriesKey && x != segmentSelect.SeriesKey)
                  .Reverse()
                  .SkipWhile(x => x != SeriesKey && x != segmentSelect.SeriesKey);
                return GenerateCompositeSelection(categories, seriesKeys);
            // A whole-series range stays a series range: the result is every series between the
            // selected one and the clicked one.
            case SingleSeriesSelection singleSelect:
                seriesKeys = input.Series.OfType<SeriesResult>().Select(x => x.Key).SkipWhile(x => x != SeriesKey && x != singleSelect.SeriesKey)
                  .Reverse()
                  .SkipWhile(x => x != SeriesKey && x != singleSelect.SeriesKey);
                return MultiSeriesSelection.Create(seriesKeys.ToImmutableArray());
            // Merges the composite's categories and series with the clicked ones (plus the next
            // category for lines) and rebuilds the full rectangular block, so any gaps inside the
            // old composite are filled.
            case CompositeSeriesSelection compositeSelect:
                var existingSeries = compositeSelect.Selections.Select(x => x.CategoryKey).ToHashSet();
                if (!existingSeries.Contains(CategoryKey))
                {
                    existingSeries.Add(CategoryKey);
                }

                if (SelectionType == SeriesSelectionType.Line)
                {
                    var nextKey = GetNextCategoryKey(CategoryKey, input);
                    if (nextKey.HasValue && !existingSeries.Contains(nextKey.Value))
                    {
                        existingSeries.Add(nextKey.Value);
                    }
                }

                categories = GetCategoryKeys(input, existingSeries);
                existingSeriesKeys = compositeSelect.Selections.Select(x => x.SeriesKey).Distinct();
                // The clicked series joins the key set only if it is missing, so the trimming
                // below stops at whichever old or new series comes first from each end.
                if (!existingSeriesKeys.Contains(SeriesKey))
                {
                    existingSeriesKeys = existingSeriesKeys.Concat([SeriesKey]);
                }

                seriesKeys = input.Series.OfType<SeriesResult>()
                  .Select(x => x.Key)
                  .SkipWhile(x => !existingSeriesKeys.Contains(x))
                  .Reverse()
                  .SkipWhile(x => !existingSeriesKeys.Contains(x));
                return GenerateCompositeSelection(categories, seriesKeys);
            // With no selection, or with a type not handled above such as a scatter selection or a
            // CompositeSeriesSelection2, the range starts as the single clicked segment.
            default:
                return new SeriesSegmentSelection(SeriesKey, CategoryKey);
        }
    }

    /// <summary>
    /// Line cycle: a first click selects the whole series. A further click on that series, or on
    /// any segment selection, narrows to the clicked line segment.
    /// </summary>
    private ISeriesSelection GenerateLineSelectionCycle(PlotSelectionResult input)
    {
        if (input.PlotSelection.SeriesSelection == null)
        {
            return new SingleSeriesSelection(SeriesKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            case SingleSeriesSelection singleSelect when singleSelect.SeriesKey == SeriesKey:
            case SeriesSegmentSelection or CompositeSeriesSelection or CompositeSeriesSelection2:
                // A line segment spans the clicked category and the next one; the last category
                // has no next key, so only the clicked segment is returned. Example: categories
                // c1,c2,c3 clicked at c2 gives segments c2 and c3; clicked at c3 gives c3 alone.
                var nextKey = GetNextCategoryKey(CategoryKey, input);
                return nextKey.HasValue
                  ? CompositeSeriesSelection.Create([new SeriesSegmentSelection(SeriesKey, CategoryKey), new SeriesSegmentSelection(SeriesKey, nextKey.Value)])
                  : new SeriesSegmentSelection(SeriesKey, CategoryKey);
            // A click on another series restarts the cycle at that series, whether the current
            // selection is a single-series or a multi-series one.
            case MultiSeriesSelection:
            case SingleSeriesSelection:
                return new SingleSeriesSelection(SeriesKey);
            // Selections of other kinds, such as scatter selections, are returned unchanged.
            default:
                return input.PlotSelection.SeriesSelection;
        }
    }

    /// <summary>
    /// Radar cycle toggles between the whole series and the clicked category: first the series,
    /// then the segment, then back to the series when the same single segment is clicked again.
    /// </summary>
    private ISeriesSelection GenerateRadarCategorySelectionCycle(PlotSelectionResult input)
    {
        var includedSelection = input.PlotSelection.SeriesSelection;
        if (includedSelection == null)
        {
            return new SingleSeriesSelection(SeriesKey);
        }

        switch (includedSelection)
        {
            case SingleSeriesSelection singleSelect when singleSelect.SeriesKey == SeriesKey:
                return new SeriesSegmentSelection(SeriesKey, CategoryKey);
            case SeriesSegmentSelection or CompositeSeriesSelection or CompositeSeriesSelection2:
                // Flattens the current selection into segments. A composite with non-segment
                // members flattens to empty, and so is replaced by the clicked segment below.
                var selections = GetSelectionSegments(includedSelection);
                // Only a selection that is exactly the clicked segment steps back to the series;
                // any other segment set is replaced by the clicked segment.
                if (selections.Length == 1 && selections[0].SeriesKey == SeriesKey && selections[0].CategoryKey == CategoryKey)
                {
                    return new SingleSeriesSelection(SeriesKey);
                }

                return new SeriesSegmentSelection(SeriesKey, CategoryKey);
            case MultiSeriesSelection:
                return new SingleSeriesSelection(SeriesKey);
            // Anything not matched above is returned as it stands.
            default:
                return includedSelection;
        }
    }

    /// <summary>
    /// Reduces a selection to its list of series segments for the radar generators. A
    /// CompositeSeriesSelection2 qualifies only if every member is a segment; a single other
    /// member, or any other selection type, gives an empty array, which callers read as having no
    /// segments to work from.
    /// </summary>
    private static ImmutableArray<SeriesSegmentSelection> GetSelectionSegments(ISeriesSelection selection)
    {
        switch (selection)
        {
            case SeriesSegmentSelection segment:
                return [segment];
            case CompositeSeriesSelection composite:
                return composite.Selections;
            case CompositeSeriesSelection2 composite2:
                // The builder is sized to the member count, as MoveToImmutable requires.
                // MoveToImmutable is reached only after every member has been added, so the count
                // matches the capacity.
                var bldr = ImmutableArray.CreateBuilder<SeriesSegmentSelection>(composite2.Selections.Length);
                foreach (var item in composite2.Selections)
                {
                    if (item is not SeriesSegmentSelection segment)
                    {
                        return ImmutableArray<SeriesSegmentSelection>.Empty;
                    }

                    bldr.Add(segment);
                }

                return bldr.MoveToImmutable();
            default:
                return ImmutableArray<SeriesSegmentSelection>.Empty;
        }
    }

    /// <summary>
    /// Point cycle: the first click selects the series, and the next click on that series or on any
    /// segment selection selects the single clicked point. A click on another series selects that
    /// series instead.
    /// </summary>
    private ISeriesSelection GeneratePointSelectionCycle(PlotSelectionResult input)
    {
        if (input.PlotSelection.SeriesSelection == null)
        {
            return new SingleSeriesSelection(SeriesKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            case SingleSeriesSelection singleSelect when singleSelect.SeriesKey == SeriesKey:
            case SeriesSegmentSelection or CompositeSeriesSelection or CompositeSeriesSelection2:
                return new SeriesSegmentSelection(SeriesKey, CategoryKey);
            case MultiSeriesSelection:
            case SingleSeriesSelection:
                return new SingleSeriesSelection(SeriesKey);
            default:
                return input.PlotSelection.SeriesSelection;
        }
    }

    /// <summary>
    /// Scatter counterpart of the point cycle, using scatter series and data point selections;
    /// CategoryKey acts as the data point key.
    /// </summary>
    private ISeriesSelection GenerateScatterPointSelectionCycle(PlotSelectionResult input)
    {
        if (input.PlotSelection.SeriesSelection == null)
        {
            return new ScatterSeriesSelection(SeriesKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            case ScatterSeriesSelection singleSelect when singleSelect.SeriesKey == SeriesKey:
            case ScatterDataPointSelection or CompositeSeriesSelection2:
                return new ScatterDataPointSelection(SeriesKey, CategoryKey);
            case ScatterSeriesSelection:
                return new ScatterSeriesSelection(SeriesKey);
            default:
                return input.PlotSelection.SeriesSelection;
        }
    }

    /// <summary>
    /// Scatter range adds the clicked series or data point to the current scatter selection as a
    /// CompositeSeriesSelection2, instead of filling a span between them.
    /// </summary>
    private ISeriesSelection GenerateScatterPointSelectionRange(PlotSelectionResult input)
    {
        if (input.PlotSelection.SeriesSelection == null)
        {
            return new ScatterSeriesSelection(SeriesKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            case ScatterSeriesSelection singleSelect when singleSelect.SeriesKey == SeriesKey:
            // Clicking the series or data point that already forms the whole selection breaks out
            // of the switch and keeps the selection as it is.
            case ScatterDataPointSelection datapointSelect when datapointSelect.SeriesKey == SeriesKey && datapointSelect.DataPointKey == CategoryKey:
                break;
            case ScatterSeriesSelection singleSelect:
                return CompositeSeriesSelection2.Create([singleSelect, new ScatterSeriesSelection(SeriesKey)]);
            case ScatterDataPointSelection datapointSelect:
                return CompositeSeriesSelection2.Create([datapointSelect, new ScatterDataPointSelection(SeriesKey, CategoryKey)]);
            // A composite made only of whole scatter series grows by the clicked series; any other
            // composite grows by the clicked data point.
            case CompositeSeriesSelection2 composite when composite.Selections.All(x =>x is ScatterSeriesSelection):
                return CompositeSeriesSelection2.Create(composite.Selections.Add(new ScatterSeriesSelection(SeriesKey)));
            case CompositeSeriesSelection2 composite2:
                return CompositeSeriesSelection2.Create(composite2.Selections.Add(new ScatterDataPointSelection(SeriesKey, CategoryKey)));
            default:
                return input.PlotSelection.SeriesSelection;
        }

        return input.PlotSelection.SeriesSelection;
    }

    /// <summary>
    /// Types other than Line, RadarCategory and ScatterPoint, Point included, use the point cycle.
    /// </summary>
    private ISeriesSelection GenerateSelectionCycle(PlotSelectionResult input)
    {
        switch (SelectionType)
        {
            case SeriesSelectionType.Line:
                return GenerateLineSelectionCycle(input);
            case SeriesSelectionType.RadarCategory:
                return GenerateRadarCategorySelectionCycle(input);
            case SeriesSelectionType.ScatterPoint:
                return GenerateScatterPointSelectionCycle(input);
            default:
                return GeneratePointSelectionCycle(input);
        }
    }

    /// <summary>
    /// Direct mode for non-scatter types replaces the selection without cycling. Another series'
    /// single selection becomes the clicked series. A segment of the same series moves to the
    /// clicked category, while a segment of another series becomes the clicked series. A single
    /// selection of the clicked series, multi-series selections and composites are returned
    /// unchanged.
    /// </summary>
    private ISeriesSelection GenerateSelectionDirectDefault(ISeriesSelection seriesSelection)
    {
        if (seriesSelection == null)
        {
            return new SingleSeriesSelection(SeriesKey);
        }

        switch (seriesSelection)
        {
            case SingleSeriesSelection singleSelect when singleSelect.SeriesKey != SeriesKey:
                return new SingleSeriesSelection(SeriesKey);
            case SeriesSegmentSelection segmentSelect:
                if (segmentSelect.SeriesKey == SeriesKey)
                {
                    return new SeriesSegmentSelection(SeriesKey, CategoryKey);
                }

                return new SingleSeriesSelection(SeriesKey);
            default:
                return seriesSelection;
        }
    }

    /// <summary>
    /// Scatter direct mode moves a scatter series selection on another series to the clicked
    /// series. It moves any data point selection, whatever its series, to the clicked data point,
    /// and keeps every other selection.
    /// </summary>
    private ISeriesSelection GenerateSelectionDirectForScatterPoint(ISeriesSelection seriesSelection)
    {
        if (seriesSelection == null)
        {
            return new ScatterSeriesSelection(SeriesKey);
        }

        switch (seriesSelection)
        {
            case ScatterSeriesSelection singleSelect when singleSelect.SeriesKey != SeriesKey:
                return new ScatterSeriesSelection(SeriesKey);
            case ScatterDataPointSelection:
                return new ScatterDataPointSelection(SeriesKey, CategoryKey);
            default:
                return seriesSelection;
        }
    }

    private ISeriesSelection GenerateSelectionDirect(ISeriesSelection seriesSelection) =>
      SelectionType == SeriesSelectionType.ScatterPoint
      ? GenerateSelectionDirectForScatterPoint(seriesSelection)
      : GenerateSelectionDirectDefault(seriesSelection);

    /// <summary>
    /// Point, Line and any type not listed share the line-and-point range.
    /// </summary>
    private ISeriesSelection GenerateSelectionRange(PlotSelectionResult input)
    {
        switch (SelectionType)
        {
            case SeriesSelectionType.ScatterPoint:
                return GenerateScatterPointSelectionRange(input);
            case SeriesSelectionType.RadarCategory:
                return GenerateRadarCategorySelectionRange(input);
            default:
                return GenerateLineAndPointSelectionRange(input);
        }
    }

    /// <summary>
    /// Radar range walks the categories clockwise from an anchor to the clicked category, wrapping
    /// past the end of the category list. The anchor is the last segment of the current selection.
    /// </summary>
    private ISeriesSelection GenerateRadarCategorySelectionRange(PlotSelectionResult input)
    {
        var includedSelection = input.PlotSelection.SeriesSelection;
        if (includedSelection == null)
        {
            return new SeriesSegmentSelection(SeriesKey, CategoryKey);
        }

        var existingSelections = GetSelectionSegments(includedSelection);
        if (existingSelections.IsEmpty)
        {
            // A selection with no usable segments, such as a series selection, falls back to the
            // rectangular line-and-point range.
            return GenerateLineAndPointSelectionRange(input);
        }

        var anchor = existingSelections[^1];
        var categoryKeys = GetClockwiseCategoryKeys(input, anchor.CategoryKey, CategoryKey);

        // When the anchor is on another series, the result is the block of every series between
        // the two, back in plot order after the second Reverse, crossed with the clockwise
        // categories.
        if (anchor.SeriesKey != SeriesKey)
        {
            var seriesKeys = input.Series.OfType<SeriesResult>().Select(x => x.Key)
              .SkipWhile(x => x != SeriesKey && x != anchor.SeriesKey)
              .Reverse()
              .SkipWhile(x => x != SeriesKey && x != anchor.SeriesKey)
              .Reverse();

            return GenerateCompositeSelection(categoryKeys, seriesKeys);
        }

        // Same series: keep every existing segment except the anchor, add the clockwise segments
        // not yet present, and append the anchor last, where it is read from. Example: A:N and
        // anchor A:W selected, click A:E with categories N,E,S,W. Clockwise gives W,N,E, so the
        // result is A:N, A:E, A:W.
        var bldr = ImmutableArray.CreateBuilder<SeriesSegmentSelection>();
        foreach (var existing in existingSelections)
        {
            if (!SameSegment(existing, anchor))
            {
                bldr.Add(existing);
            }
        }

        foreach (var category in categoryKeys)
        {
            var segment = new SeriesSegmentSelection(SeriesKey, category);
            if (!SameSegment(segment, anchor) && !bldr.Any(x => SameSegment(x, segment)))
            {
                bldr.Add(segment);
            }
        }

        bldr.Add(anchor);
        // A single remaining segment is returned bare instead of as a one-item composite.
        return bldr is { Count: 1 } ? bldr[0] : new CompositeSeriesSelection(bldr.ToImmutable());
    }

    private static bool SameSegment(SeriesSegmentSelection a, SeriesSegmentSelection b) => a.SeriesKey == b.SeriesKey && a.CategoryKey == b.CategoryKey;

    /// <summary>
    /// Lists the categories from fromKey to toKey inclusive, stepping forward and wrapping modulo
    /// the category count. Example: categories N,E,S,W, from W (index 3) to E (index 1) gives W, N,
    /// E; when from equals to, it gives just that key. If either key is not among the plot's
    /// categories, the pair [fromKey, toKey] is returned as is.
    /// </summary>
    private static ImmutableArray<StructureDimensionKey> GetClockwiseCategoryKeys(PlotSelectionResult input, StructureDimensionKey fromKey, StructureDimensionKey toKey)
    {
        var categoryKeys = input.Categories.Select(x => x.StructureKey).ToImmutableArray();
        var fromIndex = categoryKeys.IndexOf(fromKey);
        var toIndex = categoryKeys.IndexOf(toKey);
        if (fromIndex < 0 || toIndex < 0)
        {
            return [fromKey, toKey];
        }

        var bldr = ImmutableArray.CreateBuilder<StructureDimensionKey>();
        for (var i = fromIndex; ; i = (i + 1) % categoryKeys.Length)
        {
            bldr.Add(categoryKeys[i]);
            if (i == toIndex)
            {
                break;
            }
        }

        return bldr.ToImmutable();
    }

    /// <summary>
    /// Radar union toggles the clicked segment in the current segment set: a present segment is
    /// removed, an absent one is appended. Removing the last segment returns null, which Resolve
    /// turns into a PlotSelection without a series selection. One segment is returned bare, and
    /// more become a CompositeSeriesSelection2. Selections without segments use the point union
    /// instead.
    /// </summary>
    private ISeriesSelection GenerateRadarCategoryUnion(PlotSelectionResult input)
    {
        var includedSelection = input.PlotSelection.SeriesSelection;
        if (includedSelection == null)
        {
            return new SeriesSegmentSelection(SeriesKey, CategoryKey);
        }

        var existingSelections = GetSelectionSegments(includedSelection);
        if (existingSelections.IsEmpty)
        {
            return GenerateUnionForPoint(input);
        }

        var clicked = new SeriesSegmentSelection(SeriesKey, CategoryKey);
        var toggled = existingSelections.Where(x => !SameSegment(x, clicked)).ToImmutableArray();
        // No segment was removed, so the clicked one was not selected and is added.
        if (toggled.Length == existingSelections.Length)
        {
            toggled = toggled.Add(clicked);
        }

        if (toggled.IsEmpty)
        {
            return null;
        }

        return toggled.Length == 1
          ? toggled[0]
          : CompositeSeriesSelection2.Create(toggled.CastArray<ISeriesSelection>());
    }

    /// <summary>
    /// Line union toggles whole line segments, each covering the clicked category and the next one,
    /// or whole series in series selections. The next category is computed once and is null at the
    /// last category.
    /// </summary>
    private ISeriesSelection GenerateUnionForLine(PlotSelectionResult input)
    {
        var nextCategoryKey = GetNextCategoryKey(CategoryKey, input);

        if (input.PlotSelection.SeriesSelection == null)
        {
            return ResolveDefaultForUnionLine(nextCategoryKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            // Same series: returns the existing segment plus the clicked category and the next
            // one, each added only if it differs from the existing category. Example: A:c2
            // selected and A:c2 clicked, with next c3, gives A:c2, A:c3.
            case SeriesSegmentSelection segmentSelect:
                if (segmentSelect.SeriesKey == SeriesKey)
                {
                    var existingList = ImmutableArray.CreateBuilder<ISeriesSelection>();
                    existingList.Add(segmentSelect);
                    if (segmentSelect.CategoryKey != CategoryKey)
                    {
                        existingList.Add(new SeriesSegmentSelection(SeriesKey, CategoryKey));
                    }

                    if (nextCategoryKey.HasValue && segmentSelect.CategoryKey != nextCategoryKey.Value)
                    {
                        existingList.Add(new SeriesSegmentSelection(SeriesKey, nextCategoryKey.Value));
                    }

                    return CompositeSeriesSelection2.Create(existingList.ToImmutable());
                }

                // Segment of another series: both clicked keys are added next to it without an
                // overlap check, since they belong to a different series.
                var existing = segmentSelect;

                if (nextCategoryKey.HasValue)
                {
                    return CompositeSeriesSelection2.Create([existing, new SeriesSegmentSelection(SeriesKey, CategoryKey), new SeriesSegmentSelection(SeriesKey, nextCategoryKey.Value)]);
                }

                return CompositeSeriesSelection2.Create([existing, new SeriesSegmentSelection(SeriesKey, CategoryKey)]);

            // Union on a wholly selected series removes the clicked line segment by expanding the
            // series into all its other categories. The result collapses to null or a bare segment
            // when at most one category remains.
            case SingleSeriesSelection singleSelect:
                if (singleSelect.SeriesKey == SeriesKey)
                {
                    var list = input.Categories.Where(x => x.StructureKey != CategoryKey && (!nextCategoryKey.HasValue || nextCategoryKey.HasValue && x.StructureKey != nextCategoryKey.Value))
                      .Select(x => new SeriesSegmentSelection(SeriesKey, x.StructureKey))
                      .ToImmutableArray<ISeriesSelection>();

                    if (list.Length == 0)
                    {
                        return null;
                    }

                    if (list.Length == 1)
                    {
                        return list.First();
                    }

                    return CompositeSeriesSelection2.Create(list);
                }

                // A click on another series turns the single series into a two-series selection.
                return MultiSeriesSelection.Create([singleSelect.SeriesKey, SeriesKey]);

            // Multi-series selections toggle the clicked series; dropping to one series returns a
            // SingleSeriesSelection, and dropping to none returns null.
            case MultiSeriesSelection multiSelect:
                var selections = multiSelect.Selections;
                if (selections.Contains(SeriesKey))
                {
                    selections = multiSelect.Selections;
                    var newList = selections.Remove(SeriesKey);
                    if (newList.IsEmpty)
                    {
                        return null;
                    }

                    if (newList.Length == 1)
                    {
                        return new SingleSeriesSelection(newList.First());
                    }

                    return MultiSeriesSelection.Create(newList);
                }

                selections = multiSelect.Selections;
                return MultiSeriesSelection.Create(selections.Add(SeriesKey));

            // CompositeSeriesSelection2 is read through GetInfo as per-series category lists. For
            // the clicked series, a selected clicked category removes both it and the next
            // category; otherwise both are added. Other series are copied as they are, and a
            // series not yet present gets the clicked and next segments appended.
            case CompositeSeriesSelection2 composite2:
                var seriesInfos = composite2.GetInfo(input);
                var selectionList = ImmutableArray.CreateBuilder<ISeriesSelection>();

                foreach (var series in seriesInfos)
                {
                    if (series.Key == SeriesKey)
                    {
                        var toggledCategoryKeys = series.CategoryKeys;
                        var categoryKeys = series.CategoryKeys;
                        if (categoryKeys.Contains(CategoryKey))
                        {
                            // ImmutableArray.Remove returns a new array without the first matching
                            // key and returns the array unchanged when the key is absent, so a
                            // next key that was never selected needs no check.
                            toggledCategoryKeys = toggledCategoryKeys.Remove(CategoryKey);
                            if (nextCategoryKey.HasValue)
                            {
                                toggledCategoryKeys = toggledCategoryKeys.Remove(nextCategoryKey.Value);
                            }
                        }
                        else
                        {
                            toggledCategoryKeys = toggledCategoryKeys.Add(CategoryKey);
                            if (nextCategoryKey.HasValue && !toggledCategoryKeys.Contains(nextCategoryKey.Value))
                            {
                                toggledCategoryKeys = toggledCategoryKeys.Add(nextCategoryKey.Value);
                            }
                        }

                        selectionList.AddRange(toggledCategoryKeys.Select(x => new SeriesSegmentSelection(series.Key, x)));
                    }
                    else
                    {
                        selectionList.AddRange(series.CategoryKeys.Select(x => new SeriesSegmentSelection(series.Key, x)));
                    }
                }

                if (!seriesInfos.Any(x => x.Key == SeriesKey))
                {
                    selectionList.Add(new SeriesSegmentSelection(SeriesKey, CategoryKey));
                    if (nextCategoryKey.HasValue)
                    {
                        selectionList.Add(new SeriesSegmentSelection(SeriesKey, nextCategoryKey.Value));
                    }
                }

                // Results collapse by count: none clears the selection, one is returned bare, and
                // more become a CompositeSeriesSelection2.
                if (selectionList.Count == 0)
                {
                    return null;
                }

                if (selectionList.Count == 1)
                {
                    return selectionList.First();
                }

                return CompositeSeriesSelection2.Create(selectionList.ToImmutable());

            // Same toggling as above for a CompositeSeriesSelection, grouped by series through
            // SeriesSelectionInfo; when two or more segments remain, the output is a
            // CompositeSeriesSelection2.
            case CompositeSeriesSelection composite:
                var allSeries = composite.Selections.GroupBy(x => x.SeriesKey).Select(x => new SeriesSelectionInfo(x.Key, x.Select(y => y.CategoryKey).Distinct().ToImmutableArray())).ToImmutableArray();
                var segmentSelectionList = ImmutableArray.CreateBuilder<SeriesSegmentSelection>();

                foreach (var series in allSeries)
                {
                    if (series.SeriesKey == SeriesKey)
                    {
                        var toggledCategoryKeys = series.CategoryKeys;
                        var categoryKeys = series.CategoryKeys;
                        if (categoryKeys.Contains(CategoryKey))
                        {
                            toggledCategoryKeys = toggledCategoryKeys.Remove(CategoryKey);
                            if (nextCategoryKey.HasValue)
                            {
                                toggledCategoryKeys = toggledCategoryKeys.Remove(nextCategoryKey.Value);
                            }
                        }
                        else
                        {
                            toggledCategoryKeys = toggledCategoryKeys.Add(CategoryKey);
                            if (nextCategoryKey.HasValue && !toggledCategoryKeys.Contains(nextCategoryKey.Value))
                            {
                                toggledCategoryKeys = toggledCategoryKeys.Add(nextCategoryKey.Value);
                            }
                        }

                        segmentSelectionList.AddRange(toggledCategoryKeys.Select(x => new SeriesSegmentSelection(series.SeriesKey, x)));
                    }
                    else
                    {
                        segmentSelectionList.AddRange(series.CategoryKeys.Select(x => new SeriesSegmentSelection(series.SeriesKey, x)));
                    }
                }

                if (!allSeries.Any(x => x.SeriesKey == SeriesKey))
                {
                    segmentSelectionList.Add(new SeriesSegmentSelection(SeriesKey, CategoryKey));
                    if (nextCategoryKey.HasValue)
                    {
                        segmentSelectionList.Add(new SeriesSegmentSelection(SeriesKey, nextCategoryKey.Value));
                    }
                }

                if (segmentSelectionList.Count == 0)
                {
                    return null;
                }

                if (segmentSelectionList.Count == 1)
                {
                    return segmentSelectionList.First();
                }

                return CompositeSeriesSelection2.Create(segmentSelectionList.ToImmutable().Cast<ISeriesSelection>().ToImmutableArray());

            default:
                return input.PlotSelection.SeriesSelection;
        }
    }

    /// <summary>
    /// Point union toggles single points (segments), and whole series in series selections,
    /// following the same shapes as the line union but without the next category.
    /// </summary>
    private ISeriesSelection GenerateUnionForPoint(PlotSelectionResult input)
    {
        if (input.PlotSelection.SeriesSelection == null)
        {
            return new SeriesSegmentSelection(SeriesKey, CategoryKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            // Clicking the only selected point deselects it; Resolve turns the null into a
            // PlotSelection without a series selection.
            case SeriesSegmentSelection segmentSelect when segmentSelect.SeriesKey == SeriesKey && segmentSelect.CategoryKey == CategoryKey:
                return null;
            case SeriesSegmentSelection segmentSelect:
                var existing = segmentSelect;
                return CompositeSeriesSelection2.Create([existing, new SeriesSegmentSelection(SeriesKey, CategoryKey)]);
            case SingleSeriesSelection singleSelect:
                if (singleSelect.SeriesKey == SeriesKey)
                {
                    // Clicking a point of a wholly selected series leaves every other category of
                    // that series selected.
                    return CompositeSeriesSelection2.Create(input.Categories.Where(x => x.StructureKey != CategoryKey).Select(x => new SeriesSegmentSelection(SeriesKey, x.StructureKey)).ToImmutableArray<ISeriesSelection>());
                }

                return MultiSeriesSelection.Create([singleSelect.SeriesKey, SeriesKey]);
            case MultiSeriesSelection multiSelect:
                var selections = multiSelect.Selections;
                if (selections.Contains(SeriesKey))
                {
                    selections = multiSelect.Selections;
                    var newList = selections.Remove(SeriesKey);
                    if (newList.IsEmpty)
                    {
                        return null;
                    }

                    if (newList.Length == 1)
                    {
                        return new SingleSeriesSelection(newList.First());
                    }

                    return MultiSeriesSelection.Create(newList);
                }

                selections = multiSelect.Selections;
                return MultiSeriesSelection.Create(selections.Add(SeriesKey));
            case CompositeSeriesSelection composite:
                // FirstOrDefault finds the clicked segment if it is selected. It is removed if
                // found and appended otherwise; either way the list is rewrapped as a
                // CompositeSeriesSelection2 without collapsing by count.
                var existingSelection = composite.Selections.Where(x => x.SeriesKey == SeriesKey && x.CategoryKey == CategoryKey).FirstOrDefault();
                ImmutableArray<SeriesSegmentSelection> list;
                if (existingSelection == null)
                {
                    list = composite.Selections;
                    list = list.Add(new SeriesSegmentSelection(SeriesKey, CategoryKey));
                    return CompositeSeriesSelection2.Create(list.CastArray<ISeriesSelection>());
                }

                list = composite.Selections;
                list = list.Remove(existingSelection);
                return CompositeSeriesSelection2.Create(list.CastArray<ISeriesSelection>());
            case CompositeSeriesSelection2 composite2:
                var seriesInfos = composite2.GetInfo(input);
                var selectionList = ImmutableArray.CreateBuilder<ISeriesSelection>();
                // Copies every series/category pair except the clicked one; the check below adds
                // the clicked pair back only when it was not there, which makes this step a
                // toggle.
                selectionList.AddRange(seriesInfos.SelectMany(x => x.CategoryKeys.Where(c => x.Key != SeriesKey || (x.Key == SeriesKey && c != CategoryKey)).Select(c => new SeriesSegmentSelection(x.Key, c))));

                if (!seriesInfos.Any(x => x.Key == SeriesKey && x.CategoryKeys.Contains(CategoryKey)))
                {
                    selectionList.Add(new SeriesSegmentSelection(SeriesKey, CategoryKey));
                }

                if (selectionList.Count == 0)
                {
                    return null;
                }

                if (selectionList.Count == 1)
                {
                    return selectionList.First();
                }

                return CompositeSeriesSelection2.Create(selectionList.ToImmutable());
            default:
                return input.PlotSelection.SeriesSelection;
        }
    }

    /// <summary>
    /// Scatter union toggles data points, or whole series when the composite holds only scatter
    /// series selections.
    /// </summary>
    private ISeriesSelection GenerateUnionForScatter(PlotSelectionResult input)
    {
        if (input.PlotSelection.SeriesSelection == null)
        {
            return new ScatterDataPointSelection(SeriesKey, CategoryKey);
        }

        switch (input.PlotSelection.SeriesSelection)
        {
            case ScatterDataPointSelection datapointSelect when datapointSelect.SeriesKey == SeriesKey && datapointSelect.DataPointKey == CategoryKey:
                return null;
            case ScatterDataPointSelection datapointSelect:
                var existing = datapointSelect;
                return CompositeSeriesSelection2.Create([existing, new ScatterDataPointSelection(SeriesKey, CategoryKey)]);
            // Same series: all its other data points stay selected; another series gives a
            // two-series composite.
            case ScatterSeriesSelection singleSelect:
                if (singleSelect.SeriesKey == SeriesKey)
                {
                    return CompositeSeriesSelection2.Create(input.Categories.Where(x => x.StructureKey != CategoryKey).Select(x => new ScatterDataPointSelection(SeriesKey, x.StructureKey)).ToImmutableArray<ISeriesSelection>());
                }

                return CompositeSeriesSelection2.Create([singleSelect, new ScatterSeriesSelection(SeriesKey)]);
            case CompositeSeriesSelection2 composite when composite.Selections.All(x =>x is ScatterSeriesSelection):
                // Converts the members to series keys and toggles the clicked one, then collapses
                // to null, one ScatterSeriesSelection or a composite.
                var selections = composite.Selections.Cast<ScatterSeriesSelection>().Select(x =>x.SeriesKey).ToImmutableArray();
                if (selections.Contains(SeriesKey))
                {
                    selections = selections.Remove(SeriesKey);
                }
                else
                {
                    selections = selections.Add(SeriesKey);
                }

                if (selections.IsEmpty)
                {
                    return null;
                }

                if (selections.Length == 1)
                {
                    return new ScatterSeriesSelection(selections.First());
                }

                return CompositeSeriesSelection2.Create(selections.Select(x => new ScatterSeriesSelection(x)).Cast<ISeriesSelection>().ToImmutableArray());
            case CompositeSeriesSelection2 composite2:
                var selectionList = ImmutableArray.CreateBuilder<ISeriesSelection>();
                var seriesInfos = composite2.GetInfo(input);
                selectionList.AddRange(seriesInfos.SelectMany(x =>x.CategoryKeys.Where(c => x.Key != SeriesKey || (x.Key == SeriesKey && c != CategoryKey))
              .Select(c => new ScatterDataPointSelection(x.Key, c))));

                if (!seriesInfos.Any(x => x.Key == SeriesKey && x.CategoryKeys.Contains(CategoryKey)))
                {
                    selectionList.Add(new ScatterDataPointSelection(SeriesKey, CategoryKey));
                }

                if (selectionList.Count == 0)
                {
                    return null;
                }

                if (selectionList.Count == 1)
                {
                    return selectionList.First();
                }

                return CompositeSeriesSelection2.Create(selectionList.ToImmutable());
            default:
                return input.PlotSelection.SeriesSelection;
        }
    }

    /// <summary>
    /// Types not listed, Point included, use the point union.
    /// </summary>
    private ISeriesSelection GenerateUnionSelection(PlotSelectionResult input)
    {
        switch (SelectionType)
        {
            case SeriesSelectionType.ScatterPoint:
                return GenerateUnionForScatter(input);
            case SeriesSelectionType.Line:
                return GenerateUnionForLine(input);
            case SeriesSelectionType.RadarCategory:
                return GenerateRadarCategoryUnion(input);
            default:
                return GenerateUnionForPoint(input);
        }
    }

    /// <summary>
    /// Cuts the plot's category order down to the span from the first to the last of the given
    /// keys. Example: categories c1..c5 and keys {c4,c2} give c2,c3,c4, returned after one Reverse
    /// as c4,c3,c2. When no key matches, the array is empty.
    /// </summary>
    private static StructureDimensionKey[] GetCategoryKeys(PlotSelectionResult input, IEnumerable<StructureDimensionKey> keys)
    {
        return input.Categories.Select(x => x.StructureKey).SkipWhile(x => !keys.Contains(x)).Reverse().SkipWhile(x => !keys.Contains(x)).ToArray();
    }

    /// <summary>
    /// Returns the category after categoryKey in plot order. It returns null when categoryKey is
    /// the last one or is not found, because SkipWhile then leaves nothing.
    /// </summary>
    private static StructureDimensionKey? GetNextCategoryKey(StructureDimensionKey categoryKey, PlotSelectionResult input)
    {
        var remaining = input.Categories.Select(x => x.StructureKey).SkipWhile(x => !x.Equals(categoryKey)).Skip(1);
        if (remaining.IsEmpty())
        {
            return default(StructureDimensionKey?);
        }

        return remaining.First();
    }

    /// <summary>
    /// Overload that finds the next category from the input before building the default line union.
    /// </summary>
    private ISeriesSelection ResolveDefaultForUnionLine(PlotSelectionResult input)
    {
        var nextCategoryKey = GetNextCategoryKey(CategoryKey, input);
        return ResolveDefaultForUnionLine(nextCategoryKey);
    }

    /// <summary>
    /// Builds the first line union selection: the clicked segment alone at the last category, and
    /// the clicked and next segments otherwise.
    /// </summary>
    private ISeriesSelection ResolveDefaultForUnionLine(StructureDimensionKey? nextCategoryKey)
    {
        if (!nextCategoryKey.HasValue)
        {
            return new SeriesSegmentSelection(SeriesKey, CategoryKey);
        }

        return CompositeSeriesSelection2.Create([new SeriesSegmentSelection(SeriesKey, CategoryKey), new SeriesSegmentSelection(SeriesKey, nextCategoryKey.Value)]);
    }

    /// <summary>
    /// Starting selection used when the current selection belongs to another plot definition, so
    /// none of it is reused. In Union mode each type starts with a point, a data point or a line
    /// segment; in any other mode it starts with the whole series, as a ScatterSeriesSelection for
    /// scatter.
    /// </summary>
    private ISeriesSelection ResolveDefault(PlotSelectionResult input)
    {
        switch (SelectionType)
        {
            case SeriesSelectionType.ScatterPoint when Mode == SelectionMode.Union:
                return new ScatterDataPointSelection(SeriesKey, CategoryKey);
            case SeriesSelectionType.ScatterPoint:
                return new ScatterSeriesSelection(SeriesKey);
            case SeriesSelectionType.Line when Mode == SelectionMode.Union:
                return ResolveDefaultForUnionLine(GetNextCategoryKey(CategoryKey, input));
            case SeriesSelectionType.Point when Mode == SelectionMode.Union:
            case SeriesSelectionType.RadarCategory when Mode == SelectionMode.Union:
                return new SeriesSegmentSelection(SeriesKey, CategoryKey);
            default:
                return new SingleSeriesSelection(SeriesKey);
        }
    }

    /// <summary>
    /// Maps Mode to its generator; Direct gets only the current series selection, because its
    /// generators read nothing else from the input.
    /// </summary>
    private ISeriesSelection ResolveSeriesSelection(PlotSelectionResult input)
    {
        return Mode switch
        {
            SelectionMode.Cycle => GenerateSelectionCycle(input),
            SelectionMode.Direct => GenerateSelectionDirect(input.PlotSelection.SeriesSelection),
            SelectionMode.Range => GenerateSelectionRange(input),
            SelectionMode.Union => GenerateUnionSelection(input),
            _ => SelectionType == SeriesSelectionType.ScatterPoint ? new ScatterSeriesSelection(SeriesKey) : new SingleSeriesSelection(SeriesKey)
        };
    }

    /// <summary>
    /// Entry point of the process. A result for another plot definition is replaced by
    /// ResolveDefault. Otherwise a null from the generators, which comes from union toggles that
    /// empty the selection, produces a PlotSelection with only the plot key.
    /// </summary>
    public PlotSelection Resolve(PlotSelectionResult input)
    {
        if (input.PlotSelection.PlotDefinitionKey != PlotDefinitionKey)
        {
            return Oak.Core.SelectionSystem.PlotSelection.Create(PlotDefinitionKey, ResolveDefault(input));
        }

        var selection = ResolveSeriesSelection(input);
        if (selection != null)
        {
            return Oak.Core.SelectionSystem.PlotSelection.Create(PlotDefinitionKey, selection);
        }

        return Oak.Core.SelectionSystem.PlotSelection.Create(PlotDefinitionKey);
    }
}
