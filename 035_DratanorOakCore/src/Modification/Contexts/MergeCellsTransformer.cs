/*
 * Merges adjacent table cells among a node's direct children and rebuilds the child list to match.
 * Transform sorts the children into cells, vertical borders, horizontal borders and everything
 * else. It keeps only the cells the selector accepts and passes them to Calculate. Calculate
 * builds a column-by-row grid of Cell objects and runs the column and row passes chosen by the
 * merge direction. Those passes change the mutable spans in place: a cell that survives grows, and
 * an absorbed cell stays in the grid with a span of zero. Transform then drops absorbed cells and
 * the borders they cover, and re-spans the rest.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class MergeCellsTransformer : ISyntaxTreeTransformer
    {
        /// <summary>
        /// Decides which passes ApplyMerge runs and in what order, while _mode picks the merge test
        /// that CompareCells applies in every pass.
        /// </summary>
        private readonly PrimaryMergeDirection _direction;
        private readonly MergeMode _mode;

        public MergeCellsTransformer(MergeMode mode, PrimaryMergeDirection direction)
        {
            _mode = mode;
            _direction = direction;
        }

        /// <summary>
        /// In the combined directions the second pass works on spans the first has already changed.
        /// A cell absorbed in the first pass has a zero cross span. Both passes require the
        /// partner's cross span to equal the base's and to be above zero, so that cell can neither
        /// absorb nor be absorbed afterwards.
        /// </summary>
        private void ApplyMerge(
            int maxColumn,
            int maxRow,
            Cell[,] cellMap)
        {
            switch (_direction)
            {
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
        /// Reads each cell's data through DataPointer so that value-based modes can compare
        /// content. The grid is indexed [column, row] and sized to reach the furthest spanned
        /// position: a cell at column 2 with ColumnSpan 3 makes maxColumn 4, so the width is 5.
        /// Each cell is stored only at its top-left index, and the slots its span covers stay null.
        /// When no path carries a cell annotation, it returns a 0×0 array, which Transform treats
        /// as nothing to do.
        /// </summary>
        private Cell[,] Calculate(
            IEnumerable<ISyntaxNodePath> paths,
            ISyntaxAmbientContext ambientContext)
        {
            var cells = paths
                .Where(x => x.Current.Annotation is CellSyntaxAnnotation)
                .Select(
                    x =>
                    {
                        var data = DataPointer.GetData(x, ambientContext);

                        return new Cell(x, data);
                    })
                .ToArray();

            if (cells.Length == 0)
            {
                return new Cell[0, 0];
            }

            var maxColumn = cells.Max(x => x.ColumnIndex + x.ColumnSpan - 1);
            var maxRow = cells.Max(x => x.RowIndex + x.RowSpan - 1);

            var cellMap = new Cell[maxColumn + 1, maxRow + 1];

            foreach (var cell in cells)
            {
                cellMap[cell.ColumnIndex, cell.RowIndex] = cell;
            }

            ApplyMerge(maxColumn, maxRow, cellMap);

            return cellMap;
        }

        /// <summary>
        /// Ignores the base cell and looks only at the next one. If the next cell's plain text is
        /// missing, empty or whitespace, that cell is absorbed into the cell before it.
        /// </summary>
        private static bool CompareCellsByEmpty(
            Cell baseCell,
            Cell nextCell)
        {
            return string.IsNullOrWhiteSpace(nextCell.Data.HasValue ? nextCell.Data.Value.ToPlainText() : null);
        }

        private static bool CompareCellsByValue(
            Cell baseCell,
            Cell nextCell)
        {
            return Cell.IsDataEqual(baseCell, nextCell);
        }

        /// <summary>
        /// SimilarValues needs equal data according to Cell.IsDataEqual, and EmptyCells needs a
        /// blank neighbour. ByTarget accepts every neighbour, so all adjacent selected cells with
        /// matching cross spans merge. Any other mode throws.
        /// </summary>
        private static bool CompareCells(
            MergeMode mode,
            Cell baseCell,
            Cell nextCell)
        {
            switch (mode)
            {
                case MergeMode.SimilarValues:
                    return CompareCellsByValue(baseCell, nextCell);

                case MergeMode.EmptyCells:
                    return CompareCellsByEmpty(baseCell, nextCell);

                case MergeMode.ByTarget:
                    return true;

                default:
                    throw new NotSupportedException($"Unsupported merge mode: {mode}");
            }
        }

        /// <summary>
        /// Index and path are fixed from the annotation. The spans are working copies that the
        /// passes grow or set to zero, and zero marks a cell absorbed into another.
        /// </summary>
        public sealed class Cell
        {
            public Cell(
                ISyntaxNodePath path,
                Maybe<ITextContent> data)
            {
                var annotation = (CellSyntaxAnnotation)path.Current.Annotation;

                ColumnIndex = annotation.ColumnIndex;
                RowIndex = annotation.RowIndex;
                ColumnSpan = annotation.ColumnSpan;
                RowSpan = annotation.RowSpan;

                Path = path;
                Data = data;
            }

            public int ColumnIndex { get; }

            public int ColumnSpan { get; set; }

            public Maybe<ITextContent> Data { get; }

            public ISyntaxNodePath Path { get; }

            public int RowIndex { get; }

            public int RowSpan { get; set; }

            /// <summary>
            /// Null cells and cells without data count as equal to each other and unequal to a cell
            /// that has data. Two cells with data are compared using ContentConfig.Text.
            /// </summary>
            public static bool IsDataEqual(Cell a, Cell b)
            {
                if (a == null || !a.Data.HasValue)
                {
                    if (b != null)
                    {
                        return !b.Data.HasValue;
                    }
                    return true;
                }

                if (b == null || !b.Data.HasValue)
                {
                    return false;
                }

                return a.Data.Value.IsDataEqual(b.Data.Value, ContentConfig.Text);
            }
        }

        /// <summary>
        /// In each column, this pass tries to extend the cell at the current row over the cell
        /// directly below its span, provided both have the same ColumnSpan. On a merge it does not
        /// advance, so the same base is tested again and chains grow: A, A, B in rows 0 to 2 leaves
        /// the first cell with RowSpan 2 and the second with RowSpan 0.
        /// </summary>
        private static void MergeByColumn(
            int maxColumn,
            int maxRow,
            Cell[,] cellMap,
            MergeMode mergeMode)
        {
            for (var column = 0; column <= maxColumn; column++)
            {
                var row = 0;

                while (row < maxRow)
                {
                    var baseCell = cellMap[column, row];

                    if (baseCell == null || baseCell.RowSpan == 0)
                    {
                        row++;
                        continue;
                    }

                    // Once the span reaches the last row there is nothing below it to join.
                    if (baseCell.RowIndex + baseCell.RowSpan > maxRow)
                    {
                        break;
                    }

                    var nextRow = row + baseCell.RowSpan;
                    var nextCell = cellMap[column, nextRow];

                    // When no accepted cell starts just below the span, the walk jumps past both
                    // the span and that empty slot.
                    if (nextCell == null)
                    {
                        row += baseCell.RowSpan + 1;
                        continue;
                    }

                    if (nextCell.ColumnSpan == baseCell.ColumnSpan &&
                        CompareCells(mergeMode, baseCell, nextCell) &&
                        nextCell.ColumnSpan > 0)
                    {
                        // Every cell in the base row across the column span is updated, not only
                        // the base. This keeps cells hidden by an earlier row pass in step with
                        // the visible cell.
                        for (var i = 0; i < baseCell.ColumnSpan; i++)
                        {
                            var cell = cellMap[column + i, row];

                            if (cell != null)
                            {
                                cell.RowSpan += nextCell.RowSpan;
                            }
                        }

                        for (var i = 0; i < baseCell.ColumnSpan; i++)
                        {
                            var cell = cellMap[column + i, nextRow];

                            if (cell != null)
                            {
                                cell.RowSpan = 0;
                            }
                        }
                    }
                    else
                    {
                        // With no merge, the walk continues from the lower cell, which can become
                        // the next base.
                        row = nextCell.RowIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart of MergeByColumn. Within each row it extends the current cell
        /// over the cell just past its column span when both have the same RowSpan and CompareCells
        /// agrees. For example, equal values in columns 0 and 1 followed by a different value in
        /// column 2 leave ColumnSpan 2.
        /// </summary>
        private static void MergeByRow(
            int maxColumn,
            int maxRow,
            Cell[,] cellMap,
            MergeMode mergeMode)
        {
            for (var row = 0; row <= maxRow; row++)
            {
                var column = 0;

                while (column < maxColumn)
                {
                    var baseCell = cellMap[column, row];

                    if (baseCell == null || baseCell.ColumnSpan == 0)
                    {
                        column += 1;
                        continue;
                    }

                    if (baseCell.ColumnIndex + baseCell.ColumnSpan > maxColumn)
                    {
                        break;
                    }

                    var nextColumn = column + baseCell.ColumnSpan;
                    var nextCell = cellMap[nextColumn, row];

                    if (nextCell == null)
                    {
                        column += baseCell.ColumnSpan + 1;
                        continue;
                    }

                    if (nextCell.RowSpan == baseCell.RowSpan &&
                        CompareCells(mergeMode, baseCell, nextCell) &&
                        nextCell.RowSpan > 0)
                    {
                        for (var i = 0; i < baseCell.RowSpan; i++)
                        {
                            var cell = cellMap[column, row + i];
                            if (cell != null)
                            {
                                cell.ColumnSpan += nextCell.ColumnSpan;
                            }
                        }

                        for (var i = 0; i < baseCell.RowSpan; i++)
                        {
                            var cell = cellMap[nextColumn, row + i];
                            if (cell != null)
                            {
                                cell.ColumnSpan = 0;
                            }
                        }
                    }
                    else
                    {
                        column = nextCell.ColumnIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Only the root's direct children are examined. Cells the selector rejects never enter the
        /// grid, so they keep their annotation and stop merges from crossing them. When no cell is
        /// accepted, the root node is returned unchanged.
        /// </summary>
        public ISyntaxNode Transform(
            ISyntaxNode rootNode,
            ISyntaxNodeSelector selector,
            ISyntaxAmbientContext ambientContext,
            ISyntaxPropertyResolver propertyResolver)
        {
            var rootPath = new SyntaxNodePath(rootNode);

            var cells = new List<ISyntaxNode>();
            var verticalBorders = new List<ISyntaxNode>();
            var horizontalBorders = new List<ISyntaxNode>();
            var others = new List<ISyntaxNode>();

            foreach (var child in rootNode.Children)
            {
                var annotation = child.Annotation;
                switch (annotation)
                {
                    case CellSyntaxAnnotation _:
                        cells.Add(child);
                        break;

                    case HorizontalBorderSyntaxAnnotation _:
                        horizontalBorders.Add(child);
                        break;

                    case VerticalBorderSyntaxAnnotation _:
                        verticalBorders.Add(child);
                        break;

                    default:
                        others.Add(child);
                        break;
                }
            }

            var relevantCells = cells
                .Select(
                    x => rootPath.Append(x))
                .Where(
                    x => selector.Accepts(
                        x,
                        ambientContext,
                        propertyResolver));

            var cellMap = Calculate(relevantCells, ambientContext);
            if (cellMap.Length == 0)
            {
                return rootNode;
            }

            var result = ImmutableList.CreateBuilder<ISyntaxNode>();

            foreach (var cell in cells)
            {
                var annotation = (CellSyntaxAnnotation)cell.Annotation;

                // Cells outside the grid, or with no entry at their index, pass through unchanged.
                // Absorbed cells, with either span at zero, are dropped, and the cells that remain
                // get their merged spans.
                if (annotation.ColumnIndex < cellMap.GetLength(0) &&
                    annotation.RowIndex < cellMap.GetLength(1) &&
                    cellMap[annotation.ColumnIndex, annotation.RowIndex] is { } mergedCell)
                {
                    if (mergedCell.ColumnSpan == 0 || mergedCell.RowSpan == 0)
                    {
                        continue;
                    }
                    else
                    {
                        annotation = annotation.WithSpan(mergedCell.ColumnSpan, mergedCell.RowSpan);
                    }
                }

                result.Add(new SyntaxNode(annotation, cell.Children));
            }

            foreach (var gap in verticalBorders)
            {
                var annotation = (VerticalBorderSyntaxAnnotation)gap.Annotation;
                // A vertical border is dropped when the cell starting at its gap column in its row
                // was absorbed sideways, that is, has ColumnSpan 0. A border at gap index 0 is
                // always kept.
                if (annotation.ColumnGapIndex > 0 &&
                    annotation.ColumnGapIndex < cellMap.GetLength(0) &&
                    annotation.RowIndex < cellMap.GetLength(1) &&
                    cellMap[annotation.ColumnGapIndex, annotation.RowIndex]?.ColumnSpan == 0)
                {
                    continue;
                }

                result.Add(gap);
            }

            foreach (var gap in horizontalBorders)
            {
                var annotation = (HorizontalBorderSyntaxAnnotation)gap.Annotation;
                // Horizontal borders follow the same rule, using RowSpan 0 at the gap row.
                if (annotation.RowGapIndex > 0 &&
                    annotation.RowGapIndex < cellMap.GetLength(1) &&
                    annotation.ColumnIndex < cellMap.GetLength(0) &&
                    cellMap[annotation.ColumnIndex, annotation.RowGapIndex]?.RowSpan == 0)
                {
                    continue;
                }

                result.Add(gap);
            }

            result.AddRange(others);

            return rootNode.WithChildren(result.ToImmutable());
        }

    }
}
