/*
 * Merges neighbouring table cells in a syntax tree into larger spans, then rebuilds the connector
 * nodes of waterfall and stacked plots. Transform runs the structure pass first. It sorts the
 * root's direct children into cells, vertical borders, horizontal borders and other nodes, and
 * places the cells accepted by the selector in a column-by-row grid. The merge passes then grow
 * the spans of surviving cells and mark absorbed cells with a span of 0. The root is rebuilt
 * without absorbed cells and without borders that would cut through a merged cell. The chart pass
 * then strips the old connector children from each matching cross-plot node and adds new
 * connectors between successive categories that hold numeric data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification.Contexts;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// The merge mode and direction fixed at construction decide, for every call to Transform, which
/// cells merge and in which order the passes run.
/// </summary>
public sealed class MergeCellsTransformer : ISyntaxTreeTransformer
{
    /// <summary>
    /// Read only in ApplyMerge to pick one or both merge passes and their order.
    /// </summary>
    private readonly PrimaryMergeDirection _direction;
    /// <summary>
    /// Passed by both merge passes to CompareCells, which decides for each pair of neighbouring
    /// cells whether they merge.
    /// </summary>
    private readonly MergeMode _mode;

    public MergeCellsTransformer(MergeMode mode, PrimaryMergeDirection direction)
    {
        _mode = mode;
        _direction = direction;
    }

    /// <summary>
    /// Mutable working copy of one cell's grid position and spans, taken from its
    /// CellSyntaxAnnotation. ColumnSpan and RowSpan grow as neighbours are absorbed. A span set to
    /// 0 marks a cell that was absorbed into another; such a cell is left out of the rebuilt tree.
    /// </summary>
    public sealed class Cell
    {
        /// <summary>
        /// Two cells count as equal when both lack data, and a null cell counts as lacking data. If
        /// only one has data they differ; otherwise the texts are compared on value and value
        /// format.
        /// </summary>
        public static bool IsDataEqual(Cell? a, Cell? b)
        {
            if (a is null || !a.Data.HasValue)
                return b is null || !b.Data.HasValue;

            if (b is null || !b.Data.HasValue)
                return false;

            return a.Data.Value.IsDataEqual(b.Data.Value, ContentConfig.Value | ContentConfig.ValueFormat);
        }

        /// <summary>
        /// Follows the same rules as IsDataEqual; this is the comparison the SimilarValues merge
        /// mode uses.
        /// </summary>
        public static bool IsTextContentEqual(Cell? a, Cell? b)
        {
            if (a is null || !a.Data.HasValue)
                return b is null || !b.Data.HasValue;

            if (b is null || !b.Data.HasValue)
                return false;

            var tA = a.Data.Value;
            var tB = b.Data.Value;
            return tA.IsDataEqual(tB, ContentConfig.Value | ContentConfig.ValueFormat);
        }



        /// <summary>
        /// The path's current node must carry a CellSyntaxAnnotation, or the cast throws; Calculate
        /// only builds cells from such paths.
        /// </summary>
        public Cell(ISyntaxNodePath path, Maybe<Text> data)
        {
            var cellAnnotation = (CellSyntaxAnnotation)path.Current.Annotation;
            ColumnIndex = cellAnnotation.ColumnIndex;
            RowIndex = cellAnnotation.RowIndex;
            ColumnSpan = cellAnnotation.ColumnSpan;
            RowSpan = cellAnnotation.RowSpan;
            Path = path;
            Data = data;
        }

        public int ColumnIndex { get; }
        public int ColumnSpan { get; set; }
        public Maybe<Text> Data { get; }
        public ISyntaxNodePath Path { get; }
        public int RowIndex { get; }
        public int RowSpan { get; set; }
    }
    
    /// <summary>
    /// Runs one or both merge passes on the shared grid. In the combined directions the second pass
    /// sees the spans already changed by the first, so ColumnsThenRows and RowsThenColumns can give
    /// different shapes for the same table.
    /// </summary>
    private void ApplyMerge(int maxColumn, int maxRow, Cell[,] cellMap)
    {
        switch (_direction)
        {
            // MergeByColumn walks down each column and grows RowSpan; MergeByRow walks along each
            // row and grows ColumnSpan.
            case PrimaryMergeDirection.Columns:
                MergeByColumn(maxColumn, maxRow, cellMap, _mode);
                break;

            case PrimaryMergeDirection.Rows:
                MergeByRow(maxColumn, maxRow, cellMap, _mode);
                break;

            case PrimaryMergeDirection.ColumnsThenRows:
                MergeByColumn(maxColumn, maxRow, cellMap, _mode);
                MergeByRow(maxColumn, maxRow, cellMap, _mode);
                break;

            case PrimaryMergeDirection.RowsThenColumns:
                MergeByRow(maxColumn, maxRow, cellMap, _mode);
                MergeByColumn(maxColumn, maxRow, cellMap, _mode);
                break;

            default:
                throw new NotSupportedException($"Unsupported merge direction: {_direction}");
        }
    }

    /// <summary>
    /// Builds the grid indexed [column, row], storing each cell only at its origin. Slots covered
    /// by a span but not its origin stay null, and the merge passes rely on this when they skip or
    /// stop. Returns a 0×0 array when no path carries a cell annotation, and TransformStructure
    /// treats that as nothing to do.
    /// </summary>
    private Cell[,] Calculate(IEnumerable<ISyntaxNodePath> paths, ISyntaxAmbientContext ambientContext)
    {
        var cells = paths
            .Where(x => x.Current.Annotation is CellSyntaxAnnotation)
            .Select(x =>
            {
                // Reads each cell's content through the ambient context; this Maybe<Text> is what
                // the SimilarValues and EmptyCells modes compare.
                var data = DataPointer.GetData(x, ambientContext);
                return new Cell(x, data);
            })
            .ToArray();

        if (cells.Length == 0)
            return new Cell[0, 0];

        // Highest covered index including spans: a cell at column 2 with ColumnSpan 2 covers
        // columns 2 and 3, so it yields 3.
        var maxColumn = cells.Max(x => x.ColumnIndex + x.ColumnSpan - 1);
        var maxRow = cells.Max(x => x.RowIndex + x.RowSpan - 1);

        // Sized one past the highest index so that every origin and every spanned slot fits.
        var cellMap = new Cell[maxColumn + 1, maxRow + 1];

        foreach (var cell in cells)
        {
            // If two cells share an origin, the later one in the sequence overwrites the earlier.
            cellMap[cell.ColumnIndex, cell.RowIndex] = cell;
        }

        // Merging changes the Cell objects in place, so the returned grid carries the final spans.
        ApplyMerge(maxColumn, maxRow, cellMap);
        return cellMap;
    }

    /// <summary>
    /// True when at least one series under the waterfall category resolves its data property to
    /// text that is a single NumberRun inline; categories without a numeric value get no connector.
    /// </summary>
    private bool CategoryHasValues(SyntaxNodePath<WaterfallPlotSyntaxAnnotation> categoryNodePath,
        ISyntaxPropertyResolver propertyResolver)
    {
        var dataValues = categoryNodePath.GetDescendents<IPlotSeriesAnnotation>()
            .Select(x =>
                propertyResolver.ResolveValue<Text, Dratanor.Oak.Core.SyntaxStructure.Properties.DataProperty>(
                    x));

        return dataValues.Any(x => x.IsSingleInline<NumberRun>(out _));
    }

    /// <summary>
    /// The base cell is ignored: the next cell merges when it has no data or its plain text is
    /// empty or whitespace.
    /// </summary>
    private static bool CompareCellsByEmpty(Cell nextCell)
    {
        return string.IsNullOrWhiteSpace(nextCell.Data.HasValue ? nextCell.Data.Value.ToPlainText() : null);
    }

    private static bool CompareCellsByValue(Cell baseCell, Cell nextCell)
    {
        return Cell.IsTextContentEqual(baseCell, nextCell);
    }

    /// <summary>
    /// ByTarget merges every neighbour whose span matches, whatever its content; an unknown mode
    /// throws.
    /// </summary>
    private static bool CompareCells(MergeMode mode, Cell baseCell, Cell nextCell)
    {
        return mode switch
        {
            MergeMode.SimilarValues => CompareCellsByValue(baseCell, nextCell),
            MergeMode.EmptyCells => CompareCellsByEmpty(nextCell),
            MergeMode.ByTarget => true,
            _ => throw new NotSupportedException($"Unsupported merge mode: {mode}")
        };
    }

    /// <summary>
    /// Scans the categories after categoryIndex in order. Returns the key of the first one holding
    /// a series with the same key and a numeric value, or null when none follows. Categories in
    /// between that lack the series are passed over, so a connector can jump over gaps.
    /// </summary>
    private StructureDimensionKey? GetNextCategoryForSeries(
        SeriesKey seriesKey,
        int categoryIndex,
        SyntaxNodePath<IStackedPlotSyntaxAnnotation>[] categoryNodes,
        ISyntaxPropertyResolver propertyResolver)
    {
        for (var nextCategoryIndex = categoryIndex + 1; nextCategoryIndex < categoryNodes.Length;
             nextCategoryIndex++)
        {
            var nextCategoryNodePath = categoryNodes[nextCategoryIndex];
            var nextSeries = nextCategoryNodePath.GetDescendents<IPlotSeriesAnnotation>()
                .Where(x => x.Annotation.Key == seriesKey && SeriesHasValues(x, propertyResolver))
                .FirstOrDefault();

            if (nextSeries is not null)
            {
                return nextCategoryNodePath.GetPlotCategoryKey();
            }
        }

        return null;
    }

    /// <summary>
    /// Merges vertically. Within each column it joins the base cell with the cell directly below
    /// its current span, when both have the same ColumnSpan and CompareCells accepts the pair. The
    /// base's RowSpan grows by the lower cell's RowSpan, and the lower cell gets RowSpan 0. After a
    /// merge rowIndex stays put, so the grown cell is compared with the next cell below and a run
    /// of equal cells collapses into one. Example: A, A, A in column 0 with maxRow 2 end as one
    /// cell with RowSpan 3.
    /// </summary>
    private static void MergeByColumn(int maxColumn, int maxRow, Cell[,] cellMap,
        MergeMode mergeMode)
    {
        for (var columnIndex = 0; columnIndex <= maxColumn; columnIndex++)
        {
            // The last row is never a base, because nothing lies below it.
            for (var rowIndex = 0; rowIndex < maxRow;)
            {
                var baseCell = cellMap[columnIndex, rowIndex];

                // Empty slots and cells already absorbed into another cannot be bases.
                if (baseCell is null || baseCell.RowSpan == 0)
                {
                    rowIndex++;
                    continue;
                }

                // Stops scanning this column once the slot below the base's span would lie outside
                // the grid.
                if (baseCell.RowIndex + baseCell.RowSpan > maxRow)
                {
                    break;
                }

                var nextRowIndex = rowIndex + baseCell.RowSpan;
                var nextCell = cellMap[columnIndex, nextRowIndex];

                // No cell has its origin directly below the span, so the scan moves one row past
                // that slot.
                if (nextCell is null)
                {
                    rowIndex = rowIndex + baseCell.RowSpan + 1;
                    continue;
                }

                // Only cells of equal width merge, which keeps the merged block rectangular. A
                // ColumnSpan of 0 on the lower cell means a row pass already absorbed it.
                if (nextCell.ColumnSpan == baseCell.ColumnSpan &&
                    CompareCells(mergeMode, baseCell, nextCell)
                    && nextCell.ColumnSpan > 0)
                {
                    // Adds the lower cell's height to every origin in the base row across the
                    // base's width; covered slots are null, so usually only the base itself
                    // changes.
                    for (var x = 0; x < baseCell.ColumnSpan; x++)
                    {
                        var cell = cellMap[columnIndex + x, rowIndex];
                        if (cell is not null)
                        {
                            cell.RowSpan += nextCell.RowSpan;
                        }
                    }

                    // Marks the absorbed row's origins as removed, so TransformStructure drops
                    // them and the horizontal borders above them.
                    for (var x = 0; x < baseCell.ColumnSpan; x++)
                    {
                        var cell = cellMap[columnIndex + x, nextRowIndex];
                        if (cell is not null)
                        {
                            cell.RowSpan = 0;
                        }
                    }
                }
                else
                {
                    // No merge, so the scan continues from the lower cell, which becomes the next
                    // base.
                    rowIndex = nextCell.RowIndex;
                }
            }
        }
    }

    /// <summary>
    /// Mirror of MergeByColumn along rows. Within each row it joins the base cell with the cell
    /// just after its current ColumnSpan, when the RowSpans match and CompareCells agrees. The
    /// base's ColumnSpan grows and the absorbed cell's ColumnSpan becomes 0. The same stay-in-place
    /// rule lets a run collapse: B, B in columns 0 and 1 with maxColumn 1 leave the first cell with
    /// ColumnSpan 2.
    /// </summary>
    private static void MergeByRow(int maxColumn, int maxRow, Cell[,] cellMap,
        MergeMode mergeMode)
    {
        for (var rowIndex = 0; rowIndex <= maxRow; rowIndex++)
        {
            for (var columnIndex = 0; columnIndex < maxColumn;)
            {
                var baseCell = cellMap[columnIndex, rowIndex];

                if (baseCell is null || baseCell.ColumnSpan == 0)
                {
                    columnIndex++;
                    continue;
                }

                // Stops once the column after the span would fall outside the grid.
                if (baseCell.ColumnIndex + baseCell.ColumnSpan > maxColumn)
                {
                    break;
                }

                var nextColumnIndex = columnIndex + baseCell.ColumnSpan;
                var nextCell = cellMap[nextColumnIndex, rowIndex];

                if (nextCell is null)
                {
                    columnIndex = columnIndex + baseCell.ColumnSpan + 1;
                    continue;
                }

                // A RowSpan of 0 on the next cell means an earlier column pass absorbed it, so it
                // cannot merge again.
                if (nextCell.RowSpan == baseCell.RowSpan && CompareCells(mergeMode, baseCell, nextCell) &&
                    nextCell.RowSpan > 0)
                {
                    for (var x = 0; x < baseCell.RowSpan; x++)
                    {
                        var cell = cellMap[columnIndex, rowIndex + x];
                        if (cell is not null)
                        {
                            cell.ColumnSpan += nextCell.ColumnSpan;
                        }
                    }

                    // Absorbed cells lose their ColumnSpan, so the vertical borders before them
                    // are dropped as well.
                    for (var x = 0; x < baseCell.RowSpan; x++)
                    {
                        var cell = cellMap[nextColumnIndex, rowIndex + x];
                        if (cell is not null)
                        {
                            cell.ColumnSpan = 0;
                        }
                    }
                }
                else
                {
                    columnIndex = nextCell.ColumnIndex;
                }
            }
        }
    }

    /// <summary>
    /// Yields one connector for each series in a category that has a numeric value and appears
    /// again with a numeric value in a later category; the connector links the two data points of
    /// that series. Nothing is yielded when the cross plot has no connector auxiliary to supply the
    /// auxiliary key. Because this is an iterator, the work only happens when the caller enumerates
    /// the result.
    /// </summary>
    private IEnumerable<SyntaxNode> ReplaceConnectors(
        SyntaxNodePath<PlotCrossAnnotation> plotCrossNodePath,
        SyntaxNodePath<IStackedPlotSyntaxAnnotation>[] categoryNodes,
        ISyntaxNodeProducer producer,
        ISyntaxPropertyResolver propertyResolver)
    {
        var connectorAnnotationPath =
            plotCrossNodePath.GetDescendents<ConnectorCrossPlotAuxiliaryAnnotation>().FirstOrDefault();
        if (connectorAnnotationPath is null)
        {
            yield break;
        }

        var autoKey = connectorAnnotationPath.Annotation.AuxiliaryKey;

        // The last category has no successor, so it never starts a connector.
        for (int categoryIndex = 0; categoryIndex + 1 < categoryNodes.Length; categoryIndex++)
        {
            var categoryNode = categoryNodes[categoryIndex];
            var categoryKey = categoryNode.GetPlotCategoryKey();
            // A category without a plot category key cannot be the source of a connector.
            if (categoryKey is not null)
            {
                var chartDirection = categoryNode.Annotation.ChartDirection;

                var seriesNodes = categoryNode.GetDescendents<IPlotSeriesAnnotation>();
                foreach (var seriesNode in seriesNodes)
                {
                    var seriesKey = seriesNode.Annotation.Key;

                    if (SeriesHasValues(seriesNode, propertyResolver) is false)
                    {
                        continue;
                    }

                    var nextCategory =
                        GetNextCategoryForSeries(seriesKey, categoryIndex, categoryNodes, propertyResolver);
                    if (nextCategory is null)
                    {
                        continue;
                    }

                    var fromPoint = new DataPointKey(categoryKey.Value, seriesKey);
                    var toPoint = new DataPointKey((StructureDimensionKey) nextCategory, seriesKey);
                    var connector = new SyntaxNode(new ConnectorAuxiliaryAnnotation(producer, autoKey,
                        fromPoint, toPoint, chartDirection));
                    // Visibility is resolved as if the connector were already a child of the cross
                    // plot, so properties that apply at that position decide whether it is kept.
                    var currentPath = plotCrossNodePath.TraverseFakeChild(connector);
                    bool visibility = propertyResolver.ResolveValue<bool, VisibilityProperty>(currentPath);
                    if (visibility)
                        yield return connector;
                }
            }
        }
    }

    /// <summary>
    /// Links successive waterfall categories that have a key and a numeric value, one connector per
    /// pair, with no series in the data point keys. Categories that fail either test are skipped:
    /// for A, then B without values, then C and D, the connectors run A→C and C→D. The chart
    /// direction comes from the target category.
    /// </summary>
    private IEnumerable<SyntaxNode> ReplaceConnectors(
        SyntaxNodePath<PlotCrossAnnotation> plotCrossNodePath,
        SyntaxNodePath<WaterfallPlotSyntaxAnnotation>[] categories,
        ISyntaxNodeProducer producer,
        ISyntaxPropertyResolver propertyResolver)
    {
        var connectorAnnotationPath =
            plotCrossNodePath.GetDescendents<ConnectorCrossPlotAuxiliaryAnnotation>().FirstOrDefault();
        if (connectorAnnotationPath is null)
        {
            yield break;
        }

        var autoKey = connectorAnnotationPath.Annotation.AuxiliaryKey;

        // previousCategory holds the last qualifying category; toPoint is set and reset within a
        // single step.
        DataPointKey? previousCategory = null;
        DataPointKey? toPoint = null;

        for (int categoryIndex = 0; categoryIndex < categories.Length; categoryIndex++)
        {
            var category = categories[categoryIndex];
            var currentCategoryKey = category.GetPlotCategoryKey();
            var chartDirection = category.Annotation.ChartDirection;
            if (currentCategoryKey is not null && CategoryHasValues(category, propertyResolver))
            {
                // The first qualifying category only opens the chain and produces no connector.
                if (previousCategory is null)
                {
                    previousCategory =
                        new DataPointKey((StructureDimensionKey) currentCategoryKey, null);
                    continue;
                }

                if (toPoint is null)
                {
                    toPoint =
                        new DataPointKey((StructureDimensionKey) currentCategoryKey, null);
                    var connector = new SyntaxNode(new ConnectorAuxiliaryAnnotation(producer, autoKey,
                        previousCategory, toPoint, chartDirection));
                    var currentPath = plotCrossNodePath.TraverseFakeChild(connector);
                    bool visibility = propertyResolver.ResolveValue<bool, VisibilityProperty>(currentPath);
                    if (visibility)
                        yield return connector;

                    // The target becomes the source of the next connector, whether or not this one
                    // was visible.
                    previousCategory = toPoint;
                    toPoint = null;
                }
            }
        }
    }


    /// <summary>
    /// A series counts as having a value only when its resolved data text is exactly one NumberRun
    /// inline; empty or non-numeric text gives false.
    /// </summary>
    private bool SeriesHasValues(SyntaxNodePath<IPlotSeriesAnnotation> seriesNodePath, ISyntaxPropertyResolver propertyResolver)
    {
        var dataValues = propertyResolver.ResolveValue<Text, DataProperty>(seriesNodePath);
        return dataValues.IsSingleInline<NumberRun>(out _);
    }

    /// <summary>
    /// Runs the connector pass on the tree that the structure pass produced.
    /// </summary>
    private SyntaxNode TransformCharts(SyntaxNode rootNode, ISyntaxNodeSelector selector,
        ISyntaxPropertyResolver propertyResolver)
    {
        rootNode = TransformConnectorAuxiliaries(rootNode, selector, propertyResolver);
        return rootNode;
    }

    /// <summary>
    /// Handles waterfall plots first and stacked plots second. Plot nodes are grouped by vector
    /// index and then by owning plot definition. For each group, the cross-plot node with the same
    /// producer and vector index gets its connector children replaced with newly computed ones.
    /// Lookups use a path built from the input root, while each replacement is applied to rootNode,
    /// so the changes accumulate across groups.
    /// </summary>
    private SyntaxNode TransformConnectorAuxiliaries(SyntaxNode rootNode,
        ISyntaxNodeSelector selector, ISyntaxPropertyResolver propertyResolver)
    {
        var path = new SyntaxNodePath(rootNode);

        // WATERFALL
        
        var dimensions2 = GetDimensions<WaterfallPlotSyntaxAnnotation>(path);

            
        foreach (var dimension in dimensions2)
        {
            var dimensionIndex = dimension.Key;

            foreach (var series in dimension.GroupBy(x => x.Annotation.Owner.PlotDefinitionKey))
            {
                // The producer of the group's first node stands for the whole group; a group
                // without a producer is skipped.
                var producer = series.Select(x => x.Annotation.Producer).FirstOrDefault();
                if (producer is null)
                    continue;

                var crossPlot = path
                    .GetDescendents<PlotCrossAnnotation>()
                    .Where(x => x.Annotation.Producer == producer && x.Annotation.VectorIndex == dimensionIndex)
                    .FirstOrDefault();
                if (crossPlot is null)
                {
                    continue;
                }

                var barParent = crossPlot.Current;


                var newBarParent = barParent;

                var oldChildren = newBarParent.Children;
                // Walks backwards, so removing an entry does not shift the indices still to be
                // checked.
                for (var i = oldChildren.Count - 1; i >= 0; i--)
                {
                    if (newBarParent.Children[i].Annotation is ConnectorAuxiliaryAnnotation ca)
                        oldChildren = oldChildren.RemoveAt(i);
                }
                
                // AddRange below enumerates these lazily, in category order.
                var connectorNodes = ReplaceConnectors(crossPlot, series.ToArray(), producer, propertyResolver);
                
                oldChildren = oldChildren.AddRange(connectorNodes);
                newBarParent = newBarParent.WithChildren(oldChildren);
                
                // Swaps the rebuilt cross-plot node into the root's direct children, matching it
                // by reference to the original node.
                rootNode = rootNode.WithChildren(rootNode.Children.Replace(barParent, newBarParent));
            }
        }
        
        // STACKED
            
        var dimensions = GetDimensions<IStackedPlotSyntaxAnnotation>(path);
            
        foreach (var dimension in dimensions)
        {
            var dimensionIndex = dimension.Key;

            foreach (var series in dimension.GroupBy(x => x.Annotation.Owner.PlotDefinitionKey))
            {
                var producer = series.Select(x => x.Annotation.Producer).FirstOrDefault();
                if (producer is null)
                    continue;

                var crossPlot = path
                    .GetDescendents<PlotCrossAnnotation>()
                    .Where(x => x.Annotation.Producer == producer && x.Annotation.VectorIndex == dimensionIndex)
                    .FirstOrDefault();
                if (crossPlot is null)
                {
                    continue;
                }

                var barParent = crossPlot.Current;


                var newBarParent = barParent;

                var oldChildren = newBarParent.Children;
                for (var i = oldChildren.Count - 1; i >= 0; i--)
                {
                    if (newBarParent.Children[i].Annotation is ConnectorAuxiliaryAnnotation ca)
                        oldChildren = oldChildren.RemoveAt(i);
                }
                
                var connectorNodes = ReplaceConnectors(crossPlot, series.ToArray(), producer, propertyResolver);
                
                oldChildren = oldChildren.AddRange(connectorNodes);
                newBarParent = newBarParent.WithChildren(oldChildren);
                
                rootNode = rootNode.WithChildren(rootNode.Children.Replace(barParent, newBarParent));
            }
        }

        return rootNode;
    }

    /// <summary>
    /// Collects descendants annotated with T and drops nulls and nodes without a plot vector index.
    /// Groups the rest by that index, in order of each index's first appearance.
    /// </summary>
    internal static IEnumerable<IGrouping<int, SyntaxNodePath<T>>> GetDimensions<T>(SyntaxNodePath rootPath) where T : class, IPlotSyntaxAnnotation
    {
        return rootPath
            .GetDescendents<T>()
            .ExceptNulls()
            .Select(x => (dimensionIndex: x.GetPlotVectorIndex(), node: x))
            .Where(x => x.dimensionIndex is not null)
            .Select(x => (dimensionIndex: (int) x.dimensionIndex!, node: x.node))
            .GroupBy(x => x.dimensionIndex, x => x.node);
    }

    /// <summary>
    /// Rebuilds the root's children with merged cells. Absorbed cells are removed, surviving cells
    /// get their new spans, and borders lying inside a merged area are removed. All other children
    /// are appended after the cells and borders.
    /// </summary>
    private SyntaxNode TransformStructure(SyntaxNode rootNode, ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var rootPath = new SyntaxNodePath(rootNode);
        var cellNodes = new List<SyntaxNode>();
        var verticalBorderNodes = new List<SyntaxNode>();
        var horizontalBorderNodes = new List<SyntaxNode>();
        var structNodes = new List<SyntaxNode>();

        // Only direct children of the root are considered; cells deeper in the tree are left
        // alone.
        foreach (var x in rootNode.Children)
        {
            switch (x.Annotation)
            {
                case CellSyntaxAnnotation:
                    cellNodes.Add(x);
                    break;
                case HorizontalBorderSyntaxAnnotation:
                    horizontalBorderNodes.Add(x);
                    break;
                case VerticalBorderSyntaxAnnotation:
                    verticalBorderNodes.Add(x);
                    break;
                default:
                    structNodes.Add(x);
                    break;
            }
        }

        // Each cell is tested through a path as if it were a child of the root. Cells the selector
        // rejects stay out of the grid and keep their spans.
        var cellPaths = cellNodes.Select(x => rootPath.TraverseFakeChild(x)).Where(x =>
            selector.Accepts(x, ambientContext, propertyResolver));

        var map = Calculate(cellPaths, ambientContext);
        // With no accepted cells, the root is returned unchanged.
        if (map.Length == 0)
            return rootNode;

        var rootNodeBuilder =
            System.Collections.Immutable.ImmutableList.CreateBuilder<SyntaxNode>();

        foreach (var element in cellNodes)
        {
            var cellAnnotation = (CellSyntaxAnnotation) element.Annotation;
            // Cells outside the grid, or whose slot is null, are copied with their original span.
            if (cellAnnotation.ColumnIndex < map.GetLength(0) && cellAnnotation.RowIndex < map.GetLength(1))
            {
                var x = map[cellAnnotation.ColumnIndex, cellAnnotation.RowIndex];
                if (x is not null)
                {
                    // Absorbed cells are left out of the output.
                    if (x.ColumnSpan == 0 || x.RowSpan == 0)
                        continue;

                    cellAnnotation = cellAnnotation.WithSpan(x.ColumnSpan, x.RowSpan);
                }
            }

            // A new node is built even when the span is unchanged; the original children are kept.
            rootNodeBuilder.Add(new SyntaxNode(cellAnnotation, element.Children));
        }

        foreach (var element in verticalBorderNodes)
        {
            var colBorder = (VerticalBorderSyntaxAnnotation) element.Annotation;
            // A border at gap 0 is always kept. Otherwise it is dropped when the cell whose origin
            // lies at that column and row was absorbed sideways, since the border would cut
            // through the merged cell.
            if (colBorder.ColumnGapIndex > 0 && colBorder.ColumnGapIndex < map.GetLength(0) &&
                colBorder.RowIndex < map.GetLength(1))
            {
                if (map[colBorder.ColumnGapIndex, colBorder.RowIndex]?.ColumnSpan == 0)
                    continue;
            }

            rootNodeBuilder.Add(element);
        }

        foreach (var element in horizontalBorderNodes)
        {
            var rowBorder = (HorizontalBorderSyntaxAnnotation) element.Annotation;
            // Same rule for rows: a border at gap 0 is always kept, and a border above a
            // vertically absorbed cell is dropped.
            if (rowBorder.RowGapIndex > 0 && rowBorder.RowGapIndex < map.GetLength(1) &&
                rowBorder.ColumnIndex < map.GetLength(0))
            {
                if (map[rowBorder.ColumnIndex, rowBorder.RowGapIndex]?.RowSpan == 0)
                    continue;
            }

            rootNodeBuilder.Add(element);
        }

        // Children that are neither cells nor borders go last, so the output's child order can
        // differ from the input's.
        rootNodeBuilder.AddRange(structNodes);

        return rootNode.WithChildren(rootNodeBuilder.ToImmutable());
    }

    /// <summary>
    /// The structure pass runs first, and the chart pass works on the tree it returns.
    /// </summary>
    public SyntaxNode Transform(SyntaxNode rootNode, ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var resultRootNode = rootNode;
        resultRootNode = TransformStructure(resultRootNode, selector, ambientContext, propertyResolver);
        resultRootNode = TransformCharts(resultRootNode, selector, propertyResolver);
        return resultRootNode;
    }
}
