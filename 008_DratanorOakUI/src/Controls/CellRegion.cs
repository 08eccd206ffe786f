using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// A rectangle of data grid cells, from its left column and top row over a number of columns
    /// and rows. Enumerating it gives its cells row by row.
    /// </summary>
    public readonly record struct CellRegion(int ColumnIndex, int RowIndex, int ColumnCount, int RowCount) : IEnumerable<Cell>
    {
        public static CellRegion Empty { get; } = new(0, 0, 0, 0);

        public int Left => ColumnIndex;

        public int Top => RowIndex;

        /// <summary>
        /// The last column inside the region.
        /// </summary>
        public int Right => ColumnIndex + ColumnCount - 1;

        /// <summary>
        /// The last row inside the region.
        /// </summary>
        public int Bottom => RowIndex + RowCount - 1;

        public int Size => Math.Max(0, ColumnCount) * Math.Max(0, RowCount);

        public int Count => Size;

        public bool Contains(Cell cell) => Contains(cell.ColumnIndex, cell.RowIndex);

        public bool Contains(int columnIndex, int rowIndex)
            => columnIndex >= Left && columnIndex <= Right && rowIndex >= Top && rowIndex <= Bottom;

        public bool Intersects(CellRegion other)
            => Size > 0 && other.Size > 0
               && other.Left <= Right && other.Right >= Left && other.Top <= Bottom && other.Bottom >= Top;

        /// <summary>
        /// The parts of this region outside <paramref name="other"/>: up to four rectangles, the
        /// full-width bands above and below the overlap and the pieces left and right of it.
        /// </summary>
        public IEnumerable<CellRegion> Subtract(CellRegion other)
        {
            if (!Intersects(other))
            {
                if (Size > 0) yield return this;
                yield break;
            }

            var top = Math.Max(Top, other.Top);
            var bottom = Math.Min(Bottom, other.Bottom);
            var left = Math.Max(Left, other.Left);
            var right = Math.Min(Right, other.Right);

            if (top > Top)
                yield return new CellRegion(Left, Top, ColumnCount, top - Top);
            if (bottom < Bottom)
                yield return new CellRegion(Left, bottom + 1, ColumnCount, Bottom - bottom);
            if (left > Left)
                yield return new CellRegion(Left, top, left - Left, bottom - top + 1);
            if (right < Right)
                yield return new CellRegion(right + 1, top, Right - right, bottom - top + 1);
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            for (var row = Top; row <= Bottom; row++)
                for (var column = Left; column <= Right; column++)
                    yield return new Cell(column, row);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
