/*
 * Lays out child elements in a grid of columns (U) and rows (V). Measuring builds mutable
 * per-definition records, sorts children into four linked groups by whether their spanned ranges
 * include Star or Auto definitions, and measures the groups in an order that lets content-sized
 * definitions settle before star space is shared out. Each measured child raises the MinSize of
 * the definitions it covers: directly for single spans, and through a per-group span table for
 * wider ones. The panel's desired size is the sum of those MinSizes. When star-width cells sit in
 * Auto rows, the star-height and star-width groups are measured in turn within a bounded loop.
 * Arranging reuses the records passed through MeasureData, fits each definition's final size and
 * offset to the arrange size, and places every measured child in the rectangle covering its span.
 */
using System.Collections;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using System.Collections.Immutable;

namespace Dratanor.Elements.Panels;

/// <summary>
/// Children must carry a GridLayoutTag naming their column, row and spans; the column and row
/// definitions come from the Node held in this panel's element stack.
/// </summary>
public class GridPanel : Panel
{
    /// <summary>
    /// Reads this panel's Node from the argument stack; the base classes receive the rest of the
    /// stack through Element.GetBaseArgument.
    /// </summary>
    protected internal GridPanel(ElementNodeArgument arg)
        : base(Element.GetBaseArgument(arg))
    {
        GridPanelNode = arg.GetNode<Node>();
    }

    /// <summary>
    /// Panel's default stack with an empty Node appended, so a panel built from it has no column or
    /// row definitions and MeasureOverride throws until definitions are supplied.
    /// </summary>
    protected internal static ElementNodeArgument DefaultStack { get; }

    /// <summary>
    /// DefaultStack must be assigned before s_defaultInstance is built from it; the comparers hold
    /// no state and are shared by every sort in this class.
    /// </summary>
    static GridPanel()
    {
        DefaultStack = Panel.DefaultStack.Add(Node.Empty);
        s_defaultInstance = new(DefaultStack);

        s_spanPreferredDistributionOrderComparer = new SpanPreferredDistributionOrderComparer();
        s_spanMaxDistributionOrderComparer = new SpanMaxDistributionOrderComparer();
        s_starDistributionOrderComparer = new StarDistributionOrderComparer();
        s_distributionOrderFinalComparer = new DistributionOrderIndexComparer();
        s_starDistributionOrderFinalComparer = new StarDistributionOrderIndexComparer();
    }

    /// <summary>
    /// Caps the repeat count of the alternating Group2/Group3 loop in MeasureOverride: with count
    /// starting at 0 the body runs at most six times, and the sixth pass measures Group2 ignoring
    /// desired widths.
    /// </summary>
    private const int c_layoutLoopMaxCount = 5;
    /// <summary>
    /// Upper bound applied to star weights and to max sizes before dividing one by the other, so an
    /// infinite MaxSize still yields a finite ratio for ordering star definitions.
    /// </summary>
    private const double c_starClip = 1E+298;

    /// <summary>
    /// Shared instance returned by Create, built from DefaultStack.
    /// </summary>
    private static readonly GridPanel s_defaultInstance;
    /// <summary>
    /// Orders definitions by slack above MinSize when SetFinalSize has to shrink an over-full
    /// layout.
    /// </summary>
    private static readonly IComparer<FinalSizeHelper> s_distributionOrderFinalComparer;
    /// <summary>
    /// Orders a span's definitions for the max-size regime of EnsureMinSizeInDefinitionRange.
    /// </summary>
    private static readonly IComparer<DefinitionMeasureResult> s_spanMaxDistributionOrderComparer;
    /// <summary>
    /// Orders a span's definitions for the preferred-size regime of EnsureMinSizeInDefinitionRange.
    /// </summary>
    private static readonly IComparer<DefinitionMeasureResult> s_spanPreferredDistributionOrderComparer;
    /// <summary>
    /// Orders stars in ResolveStar by their clamped max-to-weight ratio.
    /// </summary>
    private static readonly IComparer<ResolveStarHelper> s_starDistributionOrderComparer;
    /// <summary>
    /// Orders stars in SetFinalSize by the same ratio, held in SizeCache at sort time.
    /// </summary>
    private static readonly IComparer<FinalSizeHelper> s_starDistributionOrderFinalComparer;

    /// <summary>
    /// Returns the same shared instance on every call; it has empty column and row definitions.
    /// </summary>
    public static GridPanel Create()
    {
        return s_defaultInstance;
    }

    /// <summary>
    /// Columns are the U direction and rows the V direction throughout the measure and arrange
    /// helpers.
    /// </summary>
    public ImmutableArray<GridDimensionDefinition> ColumnDefinitions => GridPanelNode.ColumnDefinitions;

    internal Node GridPanelNode { get; }

    public ImmutableArray<GridDimensionDefinition> RowDefinitions => GridPanelNode.RowDefinitions;

    /// <summary>
    /// A child spanning one definition raises that definition's MinSize at once; a wider span is
    /// only recorded in the span store and applied by EnsureMinSizeInDefinitionRange after the
    /// whole group is measured.
    /// </summary>
    private static void AdjustMinSize(
        ref Hashtable? store,
        ImmutableArray<DefinitionMeasureResult> definitions,
        int index,
        int span,
        bool isColumnSpan,
        double desiredSize)
    {
        if (span == 1)
        {
            var definition = definitions[index];
            // Raises MinSize but never past MaxSize, and never lowers it: MinSize 10, MaxSize 50
            // and desired 80 give 50; desired 5 leaves 10. DefinitionMeasureResult is a class, so
            // the change is seen by every later step of the pass.
            definition.MinSize = Math.Max(definition.MinSize, Math.Min(desiredSize, definition.MaxSize));
        }
        else
        {
            RegisterSpan(ref store, index, span, isColumnSpan, desiredSize);
        }
    }

    /// <summary>
    /// Restores MinSizes saved by CacheMinSizes, so a re-measured group starts from the earlier
    /// values instead of piling its new sizes on top of its previous ones; null means nothing was
    /// cached.
    /// </summary>
    private static void ApplyCachedMinSizes(
        ImmutableArray<DefinitionMeasureResult> definitionsU,
        ImmutableArray<DefinitionMeasureResult> definitionsV,
        double[]? minSizes,
        bool isRows)
    {
        if (minSizes == null)
        {
            return;
        }

        for (var i = 0; i < minSizes.Length; i++)
        {
            // CacheMinSizes fills untouched slots with -1; only slots at or near zero and above
            // are restored.
            if (!DoubleExtensions.IsGreaterThanOrCloseTo(minSizes[i], 0))
            {
                continue;
            }

            // isRows picks rows (V) or columns (U) and has to match the flag used when caching.
            if (isRows)
            {
                definitionsV[i].MinSize = minSizes[i];
            }
            else
            {
                definitionsU[i].MinSize = minSizes[i];
            }
        }
    }

    /// <summary>
    /// Records the current MinSize of the starting row (isRows) or starting column of each cell in
    /// the list beginning at cellsHead; only each cell's first index is recorded, and every other
    /// slot holds -1.
    /// </summary>
    private static double[]? CacheMinSizes(
        CellGroupData data,
        ImmutableArray<DefinitionMeasureResult> definitionsU,
        ImmutableArray<DefinitionMeasureResult> definitionsV,
        int cellsHead,
        bool isRows)
    {
        var cells = data.Cells;

        // An empty group has the int.MaxValue head set in CreateCellGroupData, so nothing is
        // cached and null is returned.
        if (cellsHead > cells.Length)
        {
            return null;
        }

        var minSizes = isRows ? new double[definitionsV.Length] : new double[definitionsU.Length];

        for (var i = 0; i < minSizes.Length; i++)
        {
            minSizes[i] = -1;
        }

        var cell = cellsHead;

        // Follows the Next links until an index past the cell array, which ends the list.
        do
        {
            if (isRows)
            {
                minSizes[cells[cell].RowIndex] = definitionsV[cells[cell].RowIndex].MinSize;
            }
            else
            {
                minSizes[cells[cell].ColumnIndex] = definitionsU[cells[cell].ColumnIndex].MinSize;
            }

            cell = cells[cell].Next;
        } while (cell < cells.Length);

        return minSizes;
    }

    /// <summary>
    /// The desired size along one direction is the sum of all definitions' MinSizes: MinSizes 20,
    /// 30 and 0 give 50.
    /// </summary>
    private static double CalculateDesiredSize(ImmutableArray<DefinitionMeasureResult> definitions)
    {
        var desiredSize = 0d;

        for (var j = 0; j < definitions.Length; j++)
        {
            desiredSize += definitions[j].MinSize;
        }

        return desiredSize;
    }

    /// <summary>
    /// Settles comparisons that involve null: both null give 0, only x null gives -1, only y null
    /// gives 1, and the method returns true. With two non-null values the sentinel 2 stays and it
    /// returns false, so the caller compares the values itself.
    /// </summary>
    private static bool CompareNullRefs(object? x, object? y, out int result)
    {
        result = 2;

        if (x == null)
        {
            if (y == null)
            {
                result = 0;
            }
            else
            {
                result = -1;
            }
        }
        else if (y == null)
        {
            result = 1;
        }

        return result != 2;
    }

    /// <summary>
    /// Validates each child's GridLayoutTag against the definition counts and records its span and
    /// the combined size types of the spanned columns and rows. It then threads the child into one
    /// of four singly linked lists through CellCache.Next.
    /// </summary>
    private CellGroupData CreateCellGroupData(
        ImmutableArray<DefinitionMeasureResult> definitionsU,
        ImmutableArray<DefinitionMeasureResult> definitionsV)
    {
        var cells = new CellCache[Children.Length];
        // int.MaxValue heads mean empty lists; any index at or past the cell count ends a list
        // walk.
        var cellGroup1 = int.MaxValue;
        var cellGroup2 = int.MaxValue;
        var cellGroup3 = int.MaxValue;
        var cellGroup4 = int.MaxValue;

        var hasStarCellsU = false;
        var hasStarCellsV = false;
        var hasGroup3CellsInAutoRows = false;

        // Walking children from last to first and pushing each onto the front of its list leaves
        // every list in ascending child order.
        for (var i = cells.Length - 1; i >= 0; i--)
        {
            if (Children[i].LayoutTag is not GridLayoutTag tag)
            {
                throw new InvalidOperationException("Children of GridPanel must have the GridLayoutTag");
            }

            if (tag.Column < 0)
            {
                throw new InvalidOperationException("Column index cannot be negative");
            }

            // Column plus span may equal the count but not exceed it: with 3 columns, Column 2 and
            // ColumnSpan 2 give 4 and throw.
            var columnIndexSpan = tag.Column + tag.ColumnSpan;

            if (columnIndexSpan > ColumnDefinitions.Length)
            {
                throw new InvalidOperationException(
                    $"Column index ({tag.Column}) + ColumnSpan ({tag.ColumnSpan}) was greater than ColumnDefinitions.Length ({ColumnDefinitions.Length}");
            }

            if (tag.Row < 0)
            {
                throw new InvalidOperationException("Row index cannot be negative");
            }

            var rowIndexSpan = tag.Row + tag.RowSpan;

            if (rowIndexSpan > RowDefinitions.Length)
            {
                throw new InvalidOperationException(
                    $"Row index ({tag.Row}) + RowSpan ({tag.RowSpan}) was greater than RowDefinitions.Length ({RowDefinitions.Length}");
            }

            var cell = new CellCache
                {
                    ColumnIndex = tag.Column,
                    RowIndex = tag.Row,
                    ColumnSpan = tag.ColumnSpan,
                    RowSpan = tag.RowSpan
                };

            // A child with a zero row or column span is never linked into a group, so it is never
            // measured, and its array slot keeps the default CellCache.
            if (cell.RowSpan != 0 && cell.ColumnSpan != 0)
            {
                // A cell is Star or Auto in a direction when any definition it spans has that
                // type, so a span over an Auto and a Star column counts as both.
                cell.SizeTypeU = GetLengthTypeForRange(definitionsU, cell.ColumnIndex, cell.ColumnSpan);
                cell.SizeTypeV = GetLengthTypeForRange(definitionsV, cell.RowIndex, cell.RowSpan);

                hasStarCellsU |= cell.IsStarU;
                hasStarCellsV |= cell.IsStarV;

                if (!cell.IsStarV)
                {
                    if (!cell.IsStarU)
                    {
                        // Group1 consists of cells that are Star in neither direction
                        cell.Next = cellGroup1;
                        cellGroup1 = i;
                    }
                    else
                        // cell is Star by width only - Group3
                    {
                        cell.Next = cellGroup3;
                        cellGroup3 = i;

                        // A Star-width cell in an Auto row switches MeasureOverride to the
                        // iterative path, since that row's height then depends on star widths that
                        // Group2 cells can change.
                        hasGroup3CellsInAutoRows |= cell.IsAutoV;
                    }
                }
                else
                {
                    // Group2 cells feed content widths to Auto columns before star columns are
                    // resolved; Group4 cells need star sizes in both directions and are measured
                    // last.
                    if (cell.IsAutoU && !cell.IsStarU)
                        // cell is Star by height and Auto by width - Group2
                    {
                        cell.Next = cellGroup2;
                        cellGroup2 = i;
                    }
                    else
                        // cell is Star by height and non-Auto or Star by width - Group4
                    {
                        cell.Next = cellGroup4;
                        cellGroup4 = i;
                    }
                }

                // CellCache is a struct, so the copy is stored only after Next and the size types
                // have been set.
                cells[i] = cell;
            }
        }

        return new CellGroupData(cellGroup1, cellGroup2, cellGroup3, cellGroup4, cells, hasStarCellsU,
            hasStarCellsV, hasGroup3CellsInAutoRows);
    }

    /// <summary>
    /// Builds one mutable measure record per definition. Pixel definitions get their value as
    /// measure size and a MinSize raised to that value within MaxSize. Auto and Star get an
    /// infinite measure size, and Star definitions are treated as Auto when the available size in
    /// this direction is infinite.
    /// </summary>
    private static ImmutableArray<DefinitionMeasureResult> CreateDefinitionsMeasureResults(
        ImmutableArray<GridDimensionDefinition> definitions,
        bool treatStarAsAuto)
    {
        var result = ImmutableArray.CreateBuilder<DefinitionMeasureResult>(definitions.Length);

        foreach (var definition in definitions)
        {
            var minSize = definition.MinSize;
            var maxSize = definition.MaxSize;
            var measureSize = 0d;
            // Stays Star for any unit type not matched below.
            var sizeType = LayoutTimeSizeType.Star;

            switch (definition.Size.GridUnitType)
            {
                case GridUnitType.Pixel:
                    sizeType = LayoutTimeSizeType.Pixel;
                    measureSize = definition.Size.Value;

                    // Pixel 100 with MinSize 0 and MaxSize 80 gives MinSize 80, so a pixel
                    // definition's MinSize already holds its clamped length.
                    minSize = Math.Max(minSize, Math.Min(measureSize, maxSize));
                    break;

                case GridUnitType.Auto:
                    sizeType = LayoutTimeSizeType.Auto;
                    measureSize = double.PositiveInfinity;

                    break;

                case GridUnitType.Star:
                    if (treatStarAsAuto)
                    {
                        sizeType = LayoutTimeSizeType.Auto;
                        measureSize = double.PositiveInfinity;
                    }
                    else
                    {
                        sizeType = LayoutTimeSizeType.Star;
                        measureSize = double.PositiveInfinity;
                    }

                    break;
            }

            // Clamps into minSize..maxSize; an infinite measure size yields maxSize, or minSize if
            // that is larger.
            var clampedMeasureSize = Math.Max(minSize, Math.Min(measureSize, maxSize));

            result.Add(new DefinitionMeasureResult(definition, sizeType, minSize, clampedMeasureSize));
        }

        return result.MoveToImmutable();
    }

    /// <summary>
    /// Spreads a spanning child's requested size over the definitions from start to start+count-1,
    /// only ever raising MinSizes. It does nothing when the request is about zero or the range's
    /// MinSizes already cover it. Otherwise it picks one of three regimes: the request fits within
    /// the summed preferred sizes, within the summed max sizes, or within neither.
    /// </summary>
    private static void EnsureMinSizeInDefinitionRange(ImmutableArray<DefinitionMeasureResult> definitions,
        int start,
        int count,
        double requestedSize)
    {
        if (requestedSize.IsCloseTo(0))
        {
            return;
        }

        var definitionCount = start + count;
        var autoDefinitionCount = 0;
        var minSizesSum = 0d;
        var preferredSizesSum = 0d;
        var maxSizesSum = 0d;
        var maxMaxSize = 0d;

        var definitionsToAdjust = new DefinitionMeasureResult[count];
        var j = 0;

        for (; start < definitionCount; start++)
        {
            var definition = definitions[start];
            var minSize = definition.MinSize;
            var preferredSize = definition.PreferredSize;
            // A max below the current MinSize counts as that MinSize, so the sums never understate
            // what the range already holds.
            var maxSize = Math.Max(definition.MaxSize, minSize);

            minSizesSum += minSize;
            preferredSizesSum += preferredSize;
            maxSizesSum += maxSize;

            if (maxMaxSize < maxSize)
            {
                maxMaxSize = maxSize;
            }

            // Counts definitions whose declared Size is Auto; stars measured as Auto are not
            // included, matching the comparers that test Size.IsAuto.
            if (definitions[start].Size.IsAuto)
            {
                autoDefinitionCount++;
            }

            definitionsToAdjust[j++] = definitions[start];
        }

        if (requestedSize <= minSizesSum)
        {
            return;
        }

        // Request within preferred sizes: Auto definitions sort first and keep their MinSizes, and
        // the non-Auto ones share the rest equally in ascending preferred order, each capped at
        // its preferred size so surplus flows on. With non-Auto preferred sizes 20 and 50, MinSize
        // 0 and request 40, the first gets min(40/2, 20)=20 and the second min(20/1, 50)=20.
        if (requestedSize <= preferredSizesSum)
        {
            Array.Sort(definitionsToAdjust, 0, count, s_spanPreferredDistributionOrderComparer);
            var budget = requestedSize;

            for (var k = 0; k < autoDefinitionCount; k++)
            {
                budget -= definitionsToAdjust[k].MinSize;
            }

            for (; autoDefinitionCount < count; autoDefinitionCount++)
            {
                var partition = Math.Min(budget / (count - autoDefinitionCount),
                    definitionsToAdjust[autoDefinitionCount].PreferredSize);

                if (partition > definitionsToAdjust[autoDefinitionCount].MinSize)
                {
                    definitionsToAdjust[autoDefinitionCount].MinSize = partition;
                }

                budget -= partition;
            }
        }
        else if (requestedSize <= maxSizesSum)
        {
            // Request within max sizes: non-Auto definitions come first in ascending MaxSize, each
            // grown from its preferred size by an equal share of the excess and capped at MaxSize.
            // With preferred 10 and 10, MaxSize 15 and 100 and request 50, the budget is 30: the
            // first gets min(25, 15)=15 and the second 10+25=35.
            Array.Sort(definitionsToAdjust, 0, count, s_spanMaxDistributionOrderComparer);
            var budget = requestedSize - preferredSizesSum;

            for (j = 0; j < count - autoDefinitionCount; j++)
            {
                var definition = definitionsToAdjust[j];
                var preferredSize = definition.PreferredSize;
                var partition = preferredSize + (budget / (count - autoDefinitionCount - j));
                definition.MinSize = Math.Min(partition, definition.MaxSize);
                budget -= definition.MinSize - preferredSize;
            }

            // Auto definitions are grown last from their MinSize, which is also their preferred
            // size, so they take only what the non-Auto ones could not hold.
            for (; j < count; j++)
            {
                var definition = definitionsToAdjust[j];
                var minSize = definition.MinSize;
                var partition = minSize + (budget / (count - j));
                definition.MinSize = Math.Min(partition, definition.MaxSize);
                budget -= definition.MinSize - minSize;
            }
        }
        else
        {
            // Request beyond all max sizes, so MinSizes end above MaxSize. If an equal share is
            // below the largest max, each definition gets its MaxSize plus a share of the excess
            // weighted by how far its max lies below the largest; otherwise each gets the equal
            // share. MaxSizes 10 and 30 with request 50 give weights 20 and 0 and an excess of 10,
            // so the results are 20 and 30.
            var partition = requestedSize / count;

            if (partition < maxMaxSize && !partition.IsCloseTo(maxMaxSize))
            {
                var weightedMaxSizesSum = (maxMaxSize * count) - maxSizesSum;
                var budget = requestedSize - maxSizesSum;

                for (var k = 0; k < count; k++)
                {
                    var definition = definitionsToAdjust[k];
                    var cachedSizeWeighted = ((maxMaxSize - definition.MaxSize) * budget) / weightedMaxSizesSum;
                    definition.MinSize = definition.MaxSize + cachedSizeWeighted;
                }
            }
            else
            {
                for (var k = 0; k < count; k++)
                {
                    definitionsToAdjust[k].MinSize = partition;
                }
            }
        }
    }

    /// <summary>
    /// ORs the size-type flags of the count definitions from start, so the result tells whether any
    /// spanned definition is Pixel, Auto or Star; count must be at least 1 because the loop body
    /// runs before its test.
    /// </summary>
    private static LayoutTimeSizeType GetLengthTypeForRange(ImmutableArray<DefinitionMeasureResult> definitions,
        int start, int count)
    {
        var lengthType = LayoutTimeSizeType.None;
        var i = start + count - 1;

        do
        {
            lengthType |= definitions[i].SizeType;
        } while (--i >= start);

        return lengthType;
    }

    /// <summary>
    /// Counts a cell as changed when it had no earlier result, or when its whole desired size,
    /// width or height, differs beyond the closeness tolerance.
    /// </summary>
    private static bool IsMeasureResultDifferent(MeasureResult? oldResult, MeasureResult newResult)
    {
        if (oldResult == null)
        {
            return true;
        }

        return !oldResult.DesiredSize.IsCloseTo(newResult.DesiredSize);
    }

    /// <summary>
    /// Measures one child with the space its span offers. A direction whose spanned definitions
    /// include Auto but no Star gets infinite space; any other direction gets the summed measure
    /// sizes of its range. Height is also infinite whenever forceInfinityV is set.
    /// </summary>
    private MeasureResult MeasureCell(CellGroupData data, ImmutableArray<DefinitionMeasureResult> definitionsU,
        ImmutableArray<DefinitionMeasureResult> definitionsV, int cell, bool forceInfinityV)
    {
        double cellMeasureWidth;
        double cellMeasureHeight;

        var cache = data.Cells[cell];

        // A star in the span takes precedence over Auto, so such a cell gets the summed measure
        // size.
        if (cache is { IsAutoU: true, IsStarU: false })
        {
            cellMeasureWidth = double.PositiveInfinity;
        }
        else
        {
            cellMeasureWidth = GetMeasureSizeForRange(definitionsU, cache.ColumnIndex,
                cache.ColumnSpan);
        }

        if (forceInfinityV)
        {
            cellMeasureHeight = double.PositiveInfinity;
        }
        else if (cache is { IsAutoV: true, IsStarV: false })
        {
            cellMeasureHeight = double.PositiveInfinity;
        }
        else
        {
            cellMeasureHeight = GetMeasureSizeForRange(definitionsV,
                cache.RowIndex, cache.RowSpan);
        }

        var child = Children[cell];
        var measureSize = new Size(cellMeasureWidth, cellMeasureHeight);
        return child.Measure(measureSize);
    }

    /// <summary>
    /// Measures each cell in the list starting at cellsHead, stores each result at the child's
    /// index and raises MinSizes from the desired sizes. ignoreDesiredSizeU drops width
    /// contributions; forceInfinityV measures with infinite height and drops height contributions.
    /// hasDesiredSizeUChanged reports whether any cell's result is new or different.
    /// </summary>
    private void MeasureCellsGroup(
        CellGroupData data,
        MeasureResult?[] results,
        ImmutableArray<DefinitionMeasureResult> definitionsU,
        ImmutableArray<DefinitionMeasureResult> definitionsV,
        int cellsHead,
        bool ignoreDesiredSizeU,
        bool forceInfinityV,
        out bool hasDesiredSizeUChanged)
    {
        var cells = data.Cells;
        hasDesiredSizeUChanged = false;

        // Empty group: the head is int.MaxValue, so nothing is measured and no change is reported.
        if (cellsHead >= cells.Length)
        {
            return;
        }

        // Span records live only for this call; single-span adjustments made in the loop are
        // already in place before the spans are distributed.
        var spanStore = null as Hashtable;
        var cell = cellsHead;

        do
        {
            var measureResult = MeasureCell(data, definitionsU, definitionsV, cell, forceInfinityV);
            hasDesiredSizeUChanged |= IsMeasureResultDifferent(results[cell], measureResult);
            results[cell] = measureResult;

            // spanning cells are registered in the span store and their desired size is
            // distributed across the spanned rows/columns afterwards
            // (see AdjustMinSize and EnsureMinSizeInDefinitionRange)

            var cellCache = cells[cell];

            // Width and height are applied independently, so a cell can raise a column MinSize
            // while its height is ignored, as in the first Group2 pass.
            if (!ignoreDesiredSizeU)
            {
                AdjustMinSize(ref spanStore, definitionsU, cellCache.ColumnIndex, cellCache.ColumnSpan, true,
                    measureResult.DesiredSize.Width);
            }

            if (!forceInfinityV)
            {
                AdjustMinSize(ref spanStore, definitionsV, cellCache.RowIndex, cellCache.RowSpan, false,
                    measureResult.DesiredSize.Height);
            }

            cell = cells[cell].Next;
        } while (cell < cells.Length);

        // flush spanstore
        // adjust min size for spanning across definitions

        if (spanStore != null)
        {
            // hashtable enumerator returns DictionaryEntry as Current
            // Key == SpanKey
            // Value == calculated size

            foreach (DictionaryEntry entry in spanStore)
            {
                var key = (SpanKey)entry.Key;
                // Values come from RegisterSpan as doubles; a 0 would make
                // EnsureMinSizeInDefinitionRange return at once.
                var sizesValue = entry.Value is double d ? d : 0;

                // Hashtable enumeration order is not defined, so overlapping spans are distributed
                // in no fixed order.
                EnsureMinSizeInDefinitionRange(
                    key.IsColumnSpan ? definitionsU : definitionsV,
                    key.StartIndex,
                    key.SpanCount,
                    sizesValue);
            }
        }
    }

    /// <summary>
    /// Keeps the largest desired size per span, keyed by start, count and direction: two cells
    /// spanning columns 1 and 2 with widths 40 and 60 leave 60.
    /// </summary>
    private static void RegisterSpan(ref Hashtable? store, int start, int count, bool isColumnSpan, double value)
    {
        store ??= new Hashtable();

        var key = new SpanKey(start, count, isColumnSpan);
        var values = store[key];

        // A missing key reads as null and is always replaced; an existing value is replaced only
        // by a larger one.
        if (values == null || value > (double)values)
        {
            store[key] = value;
        }
    }

    /// <summary>
    /// Sets MeasureSize of each Star definition from the space left after Auto MinSizes and Pixel
    /// MeasureSizes. Stars are handled in ascending order of clamped max over weight. Each takes
    /// its weight over the remaining total weight of the free space, clamped between MinSize and
    /// MaxSize, so space a capped star cannot use passes to later ones. With 300 available, a Pixel
    /// 100 and two weight-1 stars with max 50 and a large max, the first gets 200*1/2 capped to 50
    /// and the second 150.
    /// </summary>
    private static void ResolveStar(ImmutableArray<DefinitionMeasureResult> definitions, double availableSize)
    {
        var resolveStarList
            = new List<ResolveStarHelper>(definitions.Length);

        var definitionCount = 0;
        var measureSizesSum = 0d;

        for (var i = 0; i < definitions.Length; i++)
        {
            switch (definitions[i].SizeType)
            {
                case LayoutTimeSizeType.Auto:
                    measureSizesSum += definitions[i].MinSize;
                    continue;

                case LayoutTimeSizeType.Pixel:
                    measureSizesSum += definitions[i].MeasureSize;
                    continue;

                case LayoutTimeSizeType.Star:

                    break;

                default:
                    continue;
            }

            var measureResult = definitions[i];
            var starWeight = measureResult.Size.Value;
            double starSize;

            // A zero weight gets ratio 0, so it sorts first and takes only its MinSize below.
            if (starWeight.IsCloseTo(0))
            {
                starWeight = 0;
                starSize = 0;
            }
            else
            {
                // Weight and max are clipped so the ratio stays finite: weight 2 and an infinite
                // MaxSize give 1E+298 / 2.
                starWeight = Math.Min(starWeight, c_starClip);
                starSize = Math.Min(Math.Max(measureResult.MinSize, measureResult.MaxSize), c_starClip) / starWeight;
            }

            resolveStarList.Add(new ResolveStarHelper(starWeight, starSize, measureResult));
            definitionCount++;
        }

        if (definitionCount > 0)
        {
            resolveStarList.Sort(s_starDistributionOrderComparer);

            var weightsCumulative = 0d;
            var weightsCumulativeArray = new double[definitionCount];

            // Cumulative weights are built from the end, so entry k holds the weight of star k
            // plus every star after it in the sorted order.
            var k = definitionCount - 1;

            do
            {
                weightsCumulative += resolveStarList[k].StarWeight;
                weightsCumulativeArray[k] = weightsCumulative;
            } while (--k >= 0);

            k = 0;

            do
            {
                var starWeight = resolveStarList[k].StarWeight;
                double starSize;

                if (starWeight.IsCloseTo(0))
                {
                    starSize = resolveStarList[k].MeasureResult.MinSize;
                }
                else
                {
                    // measureSizesSum grows with each star sized, so each later star divides only
                    // the space still free; that space is floored at 0.
                    var restSpace = Math.Max(availableSize - measureSizesSum, 0);
                    starSize = Math.Min(restSpace * (starWeight / weightsCumulativeArray[k]),
                        resolveStarList[k].MeasureResult.MaxSize);

                    starSize = Math.Max(resolveStarList[k].MeasureResult.MinSize, starSize);
                }

                // Writes into the shared record, where GetMeasureSizeForRange reads it when
                // measuring star cells.
                resolveStarList[k].MeasureResult.MeasureSize = starSize;
                measureSizesSum += starSize;
            } while (++k < definitionCount);
        }
    }

    /// <summary>
    /// Computes final sizes and offsets for arrange. Non-star definitions take their Auto MinSize
    /// or Pixel value clamped between MinSize and MaxSize, and stars share the rest of finalSize in
    /// the same capped order as ResolveStar. Star is judged by the declared Size, so a star
    /// measured as Auto under infinite space is distributed as a star here.
    /// </summary>
    private static ImmutableArray<DefinitionArrangeResult> SetFinalSize(
        ImmutableArray<DefinitionMeasureResult> definitions, double finalSize)
    {
        var starCount = 0;
        var nonStarIndex = definitions.Length;
        var allPreferredSizes = 0D;
        // Star helpers fill the array from the front and non-star helpers from the back, so the
        // first starCount entries are the stars.
        var finalSizeHelpers = new FinalSizeHelper[definitions.Length];

        for (var k = 0; k < definitions.Length; k++)
        {
            var measureResult = definitions[k];
            if (measureResult.Size.IsStar)
            {
                var starWeight = measureResult.Size.Value;
                double starSize;

                if (starWeight.IsCloseTo(0))
                {
                    starWeight = 0;
                    starSize = 0;
                }
                else
                {
                    starWeight = Math.Min(starWeight, c_starClip);
                    starSize = Math.Min(Math.Max(measureResult.MinSize, measureResult.MaxSize), c_starClip) /
                               starWeight;
                }

                // For stars, MeasureSize holds the weight and SizeCache first holds the clamped
                // max over weight, the sort key; SizeCache is then reused for cumulative weights
                // and finally for the size.
                finalSizeHelpers[starCount++] = new FinalSizeHelper(k, measureResult, starWeight, starSize);
            }
            else
            {
                var measureSize = 0D;

                switch (measureResult.Size.GridUnitType)
                {
                    case GridUnitType.Auto:
                        measureSize = measureResult.MinSize;
                        break;

                    case GridUnitType.Pixel:
                        measureSize = measureResult.Size.Value;
                        break;
                }

                var maxSize = measureResult.MaxSize;
                var clampedSize = Math.Max(measureResult.MinSize, Math.Min(measureSize, maxSize));

                allPreferredSizes += clampedSize;
                // Non-star helpers store weight 0 and put their final size directly in SizeCache.
                finalSizeHelpers[--nonStarIndex] = new FinalSizeHelper(k, measureResult, 0, clampedSize);
            }
        }

        if (starCount > 0)
        {
            // Ascending by max-to-weight ratio, so stars that hit their MaxSize first are sized
            // first and leave surplus to the rest.
            Array.Sort(finalSizeHelpers, 0, starCount, s_starDistributionOrderFinalComparer);
            var weightsCumulative = 0D;
            var k = starCount - 1;

            do
            {
                weightsCumulative += finalSizeHelpers[k].MeasureSize;
                finalSizeHelpers[k].SizeCache = weightsCumulative;
            } while (--k >= 0);

            k = 0;

            do
            {
                var helper = finalSizeHelpers[k];
                var measureSize = helper.MeasureSize;
                double starSize;

                if (measureSize.IsCloseTo(0))
                {
                    starSize = finalSizeHelpers[k].MeasureResult.MinSize;
                }
                else
                {
                    // Same scheme as ResolveStar: free space is finalSize minus everything sized
                    // so far, floored at 0, split by weight over remaining weight.
                    var starAllocation = Math.Max(finalSize - allPreferredSizes, 0) * (measureSize / helper.SizeCache);
                    starSize = Math.Min(starAllocation, helper.MeasureResult.MaxSize);

                    starSize = Math.Max(helper.MeasureResult.MinSize, starSize);
                }

                helper.SizeCache = starSize;
                allPreferredSizes += starSize;
            } while (++k < starCount);
        }

        // Over-full layout: sizes are lowered starting with the least slack above MinSize, each by
        // an equal share of the deficit, but never below MinSize or above its current size. Sizes
        // 60 and 60, MinSizes 50 and 0, finalSize 80: the deficit is -40, the first drops only to
        // 50 and the second takes the remaining -30 to become 30. If MinSizes alone exceed
        // finalSize, the total stays above it.
        if (allPreferredSizes > finalSize && !allPreferredSizes.IsCloseTo(finalSize))
        {
            Array.Sort(finalSizeHelpers, 0, definitions.Length, s_distributionOrderFinalComparer);
            var sizeToDistribute = finalSize - allPreferredSizes;

            for (var k = 0; k < definitions.Length; k++)
            {
                var sizeHelper = finalSizeHelpers[k];
                var sizeIncrement = sizeHelper.SizeCache + (sizeToDistribute / (definitions.Length - k));
                sizeIncrement = Math.Max(sizeIncrement, sizeHelper.MeasureResult.MinSize);
                sizeIncrement = Math.Min(sizeIncrement, sizeHelper.SizeCache);
                sizeToDistribute -= sizeIncrement - sizeHelper.SizeCache;
                sizeHelper.SizeCache = sizeIncrement;
            }
        }

        // The helpers are sorted, so results go back to each definition's original index before
        // offsets are accumulated.
        var finalRects = new DefinitionArrangeResult[definitions.Length];

        for (var k = 0; k < definitions.Length; k++)
        {
            var sizeHelper = finalSizeHelpers[k];
            finalRects[sizeHelper.Index] = new DefinitionArrangeResult(definitions[sizeHelper.Index],
                sizeHelper.SizeCache);
        }

        // Offsets run in definition order: sizes 10, 20 and 5 give offsets 0, 10 and 30.
        var offset = 0d;

        for (var k = 0; k < definitions.Length; k++)
        {
            finalRects[k].FinalOffset = offset;
            offset += finalRects[k].FinalSize;
        }

        return ImmutableArray.ToImmutableArray<DefinitionArrangeResult>(finalRects);
    }

    /// <summary>
    /// Needs the MeasureData from this panel's measure pass. Column and row sizes are fitted to
    /// arrangeSize, and each measured child is arranged in the rectangle that starts at the offsets
    /// of its first column and row and spans the summed final sizes. The panel reports arrangeSize
    /// as its size.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult,
        Size arrangeSize)
    {
        if (measureResult.Data is not MeasureData data)
        {
            throw new InvalidOperationException("No measure data");
        }

        var definitionsU = SetFinalSize(data.DefinitionsU, arrangeSize.Width);
        var definitionsV = SetFinalSize(data.DefinitionsV, arrangeSize.Height);
        var cells = data.Data.Cells;
        var results = ImmutableArray.CreateBuilder<ArrangeResult>(cells.Length);

        for (var i = 0; i < cells.Length; i++)
        {
            var measureResultChild = measureResult.Children[i];

            // Children that were never measured have no result and are neither arranged nor added,
            // so results can be shorter than the child list.
            if (measureResultChild != null)
            {
                var columnIndex = cells[i].ColumnIndex;
                var rowIndex = cells[i].RowIndex;
                var columnSpan = cells[i].ColumnSpan;
                var rowSpan = cells[i].RowSpan;

                var rect = new Rectangle(
                    definitionsU[columnIndex].FinalOffset,
                    definitionsV[rowIndex].FinalOffset,
                    GetFinalSizeForRange(definitionsU, columnIndex, columnSpan),
                    GetFinalSizeForRange(definitionsV, rowIndex, rowSpan));

                var arrangeResult = measureResultChild.Element.Arrange(measureResultChild, rect);
                results.Add(arrangeResult);
            }
        }

        return (arrangeSize, results.ToImmutable(), new ArrangeData(data, definitionsU, definitionsV));
    }

    /// <summary>
    /// Sums final sizes over a span, and a zero count gives 0: sizes 10, 20 and 30 with start 1 and
    /// count 2 give 50.
    /// </summary>
    public static double GetFinalSizeForRange(ImmutableArray<DefinitionArrangeResult> definitions, int start, int count)
    {
        if (count == 0)
        {
            return 0D;
        }

        var sizeSum = 0.0;
        var index = (start + count) - 1;

        do
        {
            sizeSum += definitions[index].FinalSize;
        } while (--index >= start);

        return sizeSum;
    }

    /// <summary>
    /// Space offered to a cell across a span: Auto definitions contribute their MinSize so far and
    /// others their MeasureSize, which for stars is set by ResolveStar. count must be at least 1.
    /// An Auto column with MinSize 30 and a Pixel 100 give 130.
    /// </summary>
    public static double GetMeasureSizeForRange(ImmutableArray<DefinitionMeasureResult> definitions, int start, int count)
    {
        var sizeSum = 0.0;
        var index = (start + count) - 1;

        do
        {
            sizeSum += definitions[index].SizeType == LayoutTimeSizeType.Auto
                ? definitions[index].MinSize
                : definitions[index].MeasureSize;
        } while (--index >= start);

        return sizeSum;
    }

    /// <summary>
    /// Builds a new panel from the argument stack; the cast through object lets the concrete
    /// GridPanel be returned as T.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T)(object)new GridPanel(arg);
    }

    /// <summary>
    /// Appends this panel's Node last, matching the layout of DefaultStack that the constructor
    /// reads from; the given node is used only if it is a Node.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node).Add(node as Node ?? GridPanelNode);
    }

    /// <summary>
    /// Both directions need at least one definition. Group1 is measured first because it needs no
    /// star sizes. Next comes either a single pass (star rows, Group2, star columns, Group3) or the
    /// iterative loop when Group3 cells sit in Auto rows. Group4 comes last, once stars are
    /// resolved in both directions.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        if (ColumnDefinitions.Length == 0)
        {
            throw new InvalidOperationException("Grid requires at least one column; 0 columns were supplied");
        }

        if (RowDefinitions.Length == 0)
        {
            throw new InvalidOperationException("Grid requires at least one row; 0 rows were supplied");
        }

        // An infinite direction makes CreateDefinitionsMeasureResults treat its stars as Auto, so
        // no star space is shared out there.
        var hasInfiniteWidth = double.IsPositiveInfinity(availableSize.Width);
        var hasInfiniteHeight = double.IsPositiveInfinity(availableSize.Height);

        // Create the following structures for measure pass:
        //  - array of records that represent columns with Size and Constraint...
        //  - array of records that represent rows with Size and Constraint...
        //  - array of cell records ...

        var definitionsU = CreateDefinitionsMeasureResults(ColumnDefinitions, hasInfiniteWidth);
        var definitionsV = CreateDefinitionsMeasureResults(RowDefinitions, hasInfiniteHeight);
        var data = CreateCellGroupData(definitionsU, definitionsV);

        var results = new MeasureResult[data.Cells.Length];

        MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup1, false, false,
            out _);

        // Without Group3 cells in Auto rows, rows can be resolved once: Group2 cells give Auto
        // columns their widths before star columns are resolved for Group3.
        if (!data.HasGroup3CellsInAutoRows)
        {
            if (data.HasStarCellsV)
            {
                ResolveStar(definitionsV, availableSize.Height);
            }

            MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup2, false, false,
                out _);

            if (data.HasStarCellsU)
            {
                ResolveStar(definitionsU, availableSize.Width);
            }

            MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup3, false, false,
                out _);
        }
        else
        {
            // Group3 heights feed Auto rows that Group2 cells measure against, while Group2 widths
            // feed Auto columns that change star columns for Group3, so the two groups are
            // measured in turn until Group2 stops changing.
            var hasDesiredSizeUChanged = false;
            var count = 0;

            // MinSizes after Group1 are saved for Group2's columns and Group3's rows, so each
            // repeated measurement can start from them.
            var cachedU = CacheMinSizes(data, definitionsU, definitionsV, data.CellGroup2, false);
            var cachedV = CacheMinSizes(data, definitionsU, definitionsV, data.CellGroup3, true);

            // The first Group2 pass uses infinite height and records widths only, since star rows
            // are not yet resolved.
            MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup2, false, true,
                out _);

            do
            {
                // Undoes the row MinSizes raised by the previous Group3 measurement before Group3
                // is measured again.
                if (hasDesiredSizeUChanged)
                {
                    ApplyCachedMinSizes(definitionsU, definitionsV, cachedV, true);
                }

                if (data.HasStarCellsU)
                {
                    ResolveStar(definitionsU, availableSize.Width);
                }

                MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup3, false, false,
                    out _);
                // Drops Group2's earlier widths from its columns, so the Group2 measurement below
                // sets them afresh from the new row sizes.
                ApplyCachedMinSizes(definitionsU, definitionsV, cachedU, false);

                if (data.HasStarCellsV)
                {
                    ResolveStar(definitionsV, availableSize.Height);
                }

                // On the pass where count equals the cap, widths are ignored, so column MinSizes
                // stay as restored and the loop ends after it.
                MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup2, count == c_layoutLoopMaxCount,
                    false, out hasDesiredSizeUChanged);
            } while (hasDesiredSizeUChanged && ++count <= c_layoutLoopMaxCount);
        }

        MeasureCellsGroup(data, results, definitionsU, definitionsV, data.CellGroup4, false, false,
            out _);

        // Each child's result sits at its index, with null for children never measured;
        // MeasureData carries the definition records and cell data to ArrangeOverride.
        return (new Size(CalculateDesiredSize(definitionsU), CalculateDesiredSize(definitionsV)),
            ImmutableArray.ToImmutableArray(results),
            new MeasureData(definitionsU, definitionsV, data));
    }

    /// <summary>
    /// Flags, so GetLengthTypeForRange can combine the types of several spanned definitions; None
    /// is the empty combination.
    /// </summary>
    [Flags]
    protected internal enum LayoutTimeSizeType : byte
    {
        None = 0,
        Pixel = 1,
        Auto = 2,
        Star = 4
    }

    /// <summary>
    /// Per-child layout record indexed like Children; because it is a struct, it must be written
    /// back into the array after changes.
    /// </summary>
    internal struct CellCache
    {
        internal int ColumnIndex;
        internal int ColumnSpan;
        /// <summary>
        /// Index of the next cell in the same group, or int.MaxValue at the end of the list.
        /// </summary>
        internal int Next;
        internal int RowIndex;
        internal int RowSpan;
        internal LayoutTimeSizeType SizeTypeU;
        internal LayoutTimeSizeType SizeTypeV;

        /// <summary>
        /// True when any spanned definition is Auto, including stars measured as Auto under
        /// infinite space.
        /// </summary>
        internal readonly bool IsAutoU => (SizeTypeU & LayoutTimeSizeType.Auto) != 0;
        internal readonly bool IsAutoV => (SizeTypeV & LayoutTimeSizeType.Auto) != 0;
        internal readonly bool IsStarU => (SizeTypeU & LayoutTimeSizeType.Star) != 0;
        internal readonly bool IsStarV => (SizeTypeV & LayoutTimeSizeType.Star) != 0;
    }

    /// <summary>
    /// Result of CreateCellGroupData: four list heads into Cells, plus flags that choose the
    /// measuring path in MeasureOverride.
    /// </summary>
    internal sealed class CellGroupData
    {
        internal CellGroupData(
            int cellGroup1,
            int cellGroup2,
            int cellGroup3,
            int cellGroup4,
            CellCache[] cells,
            bool hasStarCellsU,
            bool hasStarCellsV,
            bool hasGroup3CellsInAutoRows)
        {
            CellGroup1 = cellGroup1;
            CellGroup2 = cellGroup2;
            CellGroup3 = cellGroup3;
            CellGroup4 = cellGroup4;
            Cells = cells;
            HasStarCellsU = hasStarCellsU;
            HasStarCellsV = hasStarCellsV;
            HasGroup3CellsInAutoRows = hasGroup3CellsInAutoRows;
        }

        public int CellGroup1 { get; }

        public int CellGroup2 { get; }

        public int CellGroup3 { get; }

        public int CellGroup4 { get; }

        public CellCache[] Cells { get; }

        public bool HasGroup3CellsInAutoRows { get; }

        public bool HasStarCellsU { get; }

        public bool HasStarCellsV { get; }
    }

    /// <summary>
    /// Final size of one column or row for arrange; SetFinalSize fills in FinalOffset afterwards,
    /// and FinalOffsetEnd is where the next definition starts.
    /// </summary>
    public sealed class DefinitionArrangeResult
    {
        internal DefinitionArrangeResult(DefinitionMeasureResult measureResult, double finalSize)
        {
            if (double.IsNaN(finalSize))
            {
                throw new ArgumentException("Cannot be NaN", "finalSize");
            }

            MeasureResult = measureResult;
            FinalSize = finalSize;
        }

        public double FinalOffsetEnd => FinalOffset + FinalSize;

        public double FinalOffset { get; set; }

        public double FinalSize { get; }

        public DefinitionMeasureResult MeasureResult { get; }
    }

    /// <summary>
    /// Mutable working record for one definition during measure: MinSize grows as children are
    /// measured and MeasureSize holds the space offered, so every helper sharing these objects sees
    /// the others' changes.
    /// </summary>
    public sealed class DefinitionMeasureResult
    {
        internal DefinitionMeasureResult(GridDimensionDefinition original,
            LayoutTimeSizeType sizeType, double minSize, double measureSize)
        {
            Original = original;
            SizeType = sizeType;
            MinSize = minSize;
            MeasureSize = measureSize;
            // MaxSize is never below the starting MinSize, so a declared MinSize above MaxSize
            // widens the maximum.
            MaxSize = Math.Max(Original.MaxSize, minSize);
        }

        public double MaxSize { get; set; }

        public double MeasureSize { get; set; }

        public double MinSize { get; set; }

        public GridDimensionDefinition Original { get; }

        /// <summary>
        /// Auto definitions prefer their MinSize; others prefer the larger of MinSize and
        /// MeasureSize.
        /// </summary>
        internal double PreferredSize
        {
            get
            {
                var preferredSize = MinSize;

                if (SizeType != LayoutTimeSizeType.Auto &&
                    preferredSize < MeasureSize)
                {
                    preferredSize = MeasureSize;
                }

                return preferredSize;
            }
        }

        public GridLength Size => Original.Size;

        internal LayoutTimeSizeType SizeType { get; }
    }

    /// <summary>
    /// Orders by slack (size minus MinSize) ascending, so definitions that can shrink least are
    /// reduced first and the leftover deficit passes to roomier ones; nulls sort first.
    /// </summary>
    private class DistributionOrderIndexComparer : IComparer<FinalSizeHelper>
    {
        public int Compare(FinalSizeHelper? x, FinalSizeHelper? y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            var xSlack = x.SizeCache - x.MeasureResult.MinSize;
            var ySlack = y.SizeCache - y.MeasureResult.MinSize;
            return xSlack.CompareTo(ySlack);
        }
    }

    /// <summary>
    /// Working entry for SetFinalSize that remembers the definition's original index; NaN is
    /// rejected for both sizes.
    /// </summary>
    private class FinalSizeHelper
    {
        private double _sizeCache;

        public FinalSizeHelper(int index, DefinitionMeasureResult measureResult, double measureSize, double sizeCache)
        {
            if (double.IsNaN(measureSize))
            {
                throw new ArgumentException("Cannot be NaN", "measureSize");
            }

            if (double.IsNaN(sizeCache))
            {
                throw new ArgumentException("Cannot be NaN", "sizeCache");
            }

            Index = index;
            MeasureSize = measureSize;
            SizeCache = sizeCache;
            MeasureResult = measureResult;
        }

        public int Index { get; }

        public DefinitionMeasureResult MeasureResult { get; }

        public double MeasureSize { get; }

        /// <summary>
        /// Reused in turn for a star's sort ratio, its cumulative weight and its final size; for
        /// non-stars it holds the final size from the start.
        /// </summary>
        public double SizeCache
        {
            get => _sizeCache;

            set
            {
                if (double.IsNaN(value))
                {
                    throw new ArgumentException("Cannot be NaN", nameof(value));
                }

                _sizeCache = value;
            }
        }
    }

    /// <summary>
    /// Placement of a child: zero-based column and row plus spans; a span of 0 keeps the child out
    /// of measure and arrange.
    /// </summary>
    public class GridLayoutTag : LayoutTag
    {
        public GridLayoutTag(int column, int row, int columnSpan, int rowSpan)
        {
            Column = column;
            Row = row;
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
        }

        /// <summary>
        /// Single-cell placement with spans of 1.
        /// </summary>
        public GridLayoutTag(int column, int row)
            : this(column, row, 1, 1)
        {
        }

        public int Column { get; }

        public int ColumnSpan { get; }

        public int Row { get; }

        public int RowSpan { get; }

        public override string ToString()
        {
            return $"{nameof(GridLayoutTag)}, Column: {Column}, Row: {Row}, ColumnSpan: {ColumnSpan}, RowSpan: {RowSpan}";
        }
    }

    /// <summary>
    /// Passed from MeasureOverride to ArrangeOverride through the measure result's Data.
    /// </summary>
    public class MeasureData
    {
        internal MeasureData(
            ImmutableArray<DefinitionMeasureResult> definitionsU,
            ImmutableArray<DefinitionMeasureResult> definitionsV,
            CellGroupData data)
        {
            DefinitionsU = definitionsU;
            DefinitionsV = definitionsV;
            Data = data;
        }

        internal CellGroupData Data { get; }

        public ImmutableArray<DefinitionMeasureResult> DefinitionsU { get; }

        public ImmutableArray<DefinitionMeasureResult> DefinitionsV { get; }
    }

    /// <summary>
    /// Immutable description of the grid's definitions held in the element stack; WithColumns and
    /// WithRows return copies with one list replaced.
    /// </summary>
    internal sealed record Node(
        ImmutableArray<GridDimensionDefinition> ColumnDefinitions,
        ImmutableArray<GridDimensionDefinition> RowDefinitions)
        : IElementNode
    {
        /// <summary>
        /// No definitions; DefaultStack uses this.
        /// </summary>
        internal static Node Empty { get; } = new(
            ImmutableArray<GridDimensionDefinition>.Empty,
            ImmutableArray<GridDimensionDefinition>.Empty);

        public Node WithColumns(params ImmutableArray<GridDimensionDefinition> columns)
        {
            return this with
            {
                ColumnDefinitions = columns
            };
        }

        public Node WithRows(params ImmutableArray<GridDimensionDefinition> rows)
        {
            return this with
            {
                RowDefinitions = rows
            };
        }
    }

    /// <summary>
    /// StarSize is the clamped max-to-weight ratio and is used only to order stars.
    /// </summary>
    private sealed record ResolveStarHelper(
        double StarWeight,
        double StarSize,
        DefinitionMeasureResult MeasureResult
    );

    /// <summary>
    /// Arrange outcome with per-definition final sizes and offsets, kept alongside the MeasureData
    /// it came from.
    /// </summary>
    public sealed class ArrangeData
    {
        internal ArrangeData(
            MeasureData measureData,
            ImmutableArray<DefinitionArrangeResult> definitionsU,
            ImmutableArray<DefinitionArrangeResult> definitionsV)
        {
            MeasureData = measureData;

            DefinitionsU = definitionsU;
            DefinitionsV = definitionsV;
        }

        public ImmutableArray<DefinitionArrangeResult> DefinitionsU { get; }

        public ImmutableArray<DefinitionArrangeResult> DefinitionsV { get; }

        public MeasureData MeasureData { get; }

        /// <summary>
        /// Returns each definition's start offset plus the end of the last one, so n definitions
        /// give n+1 line positions: sizes 10 and 20 give 0, 10 and 30. At least one definition is
        /// needed, which MeasureOverride enforces.
        /// </summary>
        private static ImmutableArray<double> GetGaps(ImmutableArray<DefinitionArrangeResult> definitions)
        {
            var gaps = ImmutableArray.CreateBuilder<double>(definitions.Length + 1);

            for (var j = 0; j < definitions.Length; j++)
            {
                gaps.Add(definitions[j].FinalOffset);
            }

            gaps.Add(definitions[^1].FinalOffsetEnd);
            return gaps.ToImmutable();
        }

        public ImmutableArray<double> GetGapsU()
        {
            return GetGaps(DefinitionsU);
        }

        public ImmutableArray<double> GetGapsV()
        {
            return GetGaps(DefinitionsV);
        }
    }

    /// <summary>
    /// Non-Auto definitions come before Auto ones, each group in ascending MaxSize, so capped
    /// definitions are filled first and pass their surplus on.
    /// </summary>
    private class SpanMaxDistributionOrderComparer : IComparer<DefinitionMeasureResult>
    {
        public int Compare(DefinitionMeasureResult? x, DefinitionMeasureResult? y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int result;

            if (x.Size.IsAuto)
            {
                result = y.Size.IsAuto ? x.MaxSize.CompareTo(y.MaxSize) : 1;
            }
            else if (y.Size.IsAuto)
            {
                result = -1;
            }
            else
            {
                result = x.MaxSize.CompareTo(y.MaxSize);
            }

            return result;
        }
    }

    /// <summary>
    /// Auto definitions come first, ordered by MinSize, then non-Auto ones by PreferredSize
    /// ascending.
    /// </summary>
    private class SpanPreferredDistributionOrderComparer : IComparer<DefinitionMeasureResult>
    {
        public int Compare(DefinitionMeasureResult? x, DefinitionMeasureResult? y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int result;

            if (x.Size.IsAuto)
            {
                result = y.Size.IsAuto ? x.MinSize.CompareTo(y.MinSize) : -1;
            }
            else if (y.Size.IsAuto)
            {
                result = 1;
            }
            else
            {
                result = x.PreferredSize.CompareTo(y.PreferredSize);
            }

            return result;
        }
    }

    /// <summary>
    /// Equality comes from the record's members. The hash mixes start and count, then clears bit 27
    /// and above for column spans or sets bit 27 for row spans, so a row span and a column span
    /// never share a hash.
    /// </summary>
    private sealed record SpanKey(int StartIndex, int SpanCount, bool IsColumnSpan)
    {
        public override int GetHashCode()
        {
            var hash = StartIndex ^ (SpanCount << 2);

            if (IsColumnSpan)
            {
                hash &= 134217727;
            }
            else
            {
                hash |= 134217728;
            }

            return hash;
        }
    }

    /// <summary>
    /// Ascending by StarSize; the object casts make the null checks compare references.
    /// </summary>
    private class StarDistributionOrderComparer : IComparer<ResolveStarHelper>
    {
        public int Compare(ResolveStarHelper? x, ResolveStarHelper? y)
        {
            if ((object?)x == null && (object?)y == null)
            {
                return 0;
            }

            if ((object?)x == null)
            {
                return -1;
            }

            if ((object?)y == null)
            {
                return 1;
            }

            return x.StarSize.CompareTo(y.StarSize);
        }
    }

    /// <summary>
    /// Ascending by SizeCache, which holds the max-to-weight ratio when SetFinalSize sorts the
    /// stars.
    /// </summary>
    private class StarDistributionOrderIndexComparer : IComparer<FinalSizeHelper>
    {
        public int Compare(FinalSizeHelper? x, FinalSizeHelper? y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            return x.SizeCache.CompareTo(y.SizeCache);
        }
    }
}
