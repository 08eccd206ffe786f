/*
 * Extension methods for syntax node paths. ReplaceHeadAnnotation rebuilds the current node with a
 * new annotation, keeps its children and parent, and so leaves the path's position unchanged.
 * TryGetCellChildAtIndex finds the direct cell child whose row and column spans cover a given
 * column and row. Under a table annotation it searches backward from an estimated position. Under
 * any other node it falls back to a linear scan. Both searches return a path extended to the
 * matching cell, or false with a null path.
 */
namespace Dratanor.Oak.Core.Modification.Contexts
{
    using System;
    using System.Collections.Immutable;

    public static class SyntaxNodePathExtensions
    {
        public static SyntaxNodePath ReplaceHeadAnnotation(this SyntaxNodePath self, ISyntaxNodeAnnotation annotation)
        {
            ISyntaxNode self1 = self.Current;
            self1 = new SyntaxNode(annotation, self1.Children);
            return new SyntaxNodePath(self1, self.Parent);
        }

        private static bool TryGetCellChildAtIndexFromTable(SyntaxNodePath self, TableObjectSyntaxAnnotation tableObjectAnnotation, int columnIndex, int rowIndex, out SyntaxNodePath cellPath)
        {
            // Indexes outside the table's column or row count fail at once, before any child is
            // inspected.
            if (columnIndex < 0 || columnIndex >= tableObjectAnnotation.Columns.Count)
            {
                cellPath = null;
                return false;
            }

            if (rowIndex < 0 || rowIndex >= tableObjectAnnotation.Rows.Count)
            {
                cellPath = null;
                return false;
            }

            // Guaranteed positive
            int estimatedIndex = rowIndex + columnIndex * tableObjectAnnotation.Rows.Count;

            ImmutableList<ISyntaxNode> children = self.Current.Children;

            // The search starts at the estimate, clamped to the last child, and walks backward. If
            // there are no children, the start is -1 and the loop does not run.
            for (int i = Math.Min(estimatedIndex, children.Count - 1); i >= 0; i--)
            {
                ISyntaxNode child = children[i];

                // Children that are not cells, such as other annotations, are skipped and do not
                // stop the search.
                if (!(child.Annotation is CellSyntaxAnnotation cellAnnotation))
                {
                    continue;
                }

                // The cell starts after the requested position, so it cannot cover it.
                if (columnIndex < cellAnnotation.ColumnIndex || rowIndex < cellAnnotation.RowIndex)
                {
                    continue;
                }

                // Spans are exclusive at their upper end. A cell at column 1 with ColumnSpan 2
                // covers columns 1 and 2, but not 3.
                if (columnIndex >= cellAnnotation.ColumnIndex + cellAnnotation.ColumnSpan || rowIndex >= cellAnnotation.RowIndex + cellAnnotation.RowSpan)
                {
                    continue;
                }

                cellPath = self.Append(child);
                return true;
            }

            cellPath = null;
            return false;
        }

        public static bool TryGetCellChildAtIndex(this SyntaxNodePath self, int columnIndex, int rowIndex, out SyntaxNodePath cellPath)
        {
            if (self.Current.Annotation is TableObjectSyntaxAnnotation tableAnnotation)
            {
                // Optimize for a heavily denormalized structure
                return TryGetCellChildAtIndexFromTable(self, tableAnnotation, columnIndex, rowIndex, out cellPath);
            }

            // Without a table annotation there is no layout to estimate from, so each direct cell
            // child is tested in order and the first one that covers the position wins.
            foreach (SyntaxNodePath cellChildPath in self.GetDirectDescendents<CellSyntaxAnnotation>())
            {
                CellSyntaxAnnotation cellAnnotation = (CellSyntaxAnnotation)cellChildPath.Current.Annotation;

                if (columnIndex >= cellAnnotation.ColumnIndex && columnIndex < cellAnnotation.ColumnIndex + cellAnnotation.ColumnSpan
                    && rowIndex >= cellAnnotation.RowIndex && rowIndex < cellAnnotation.RowIndex + cellAnnotation.RowSpan)
                {
                    cellPath = cellChildPath;
                    return true;
                }
            }

            cellPath = null;
            return false;
        }
    }
}
