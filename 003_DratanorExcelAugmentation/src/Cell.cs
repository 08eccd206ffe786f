/*
 * Exposes one cell as an ICell by forwarding each member to the wrapped internal range, so every
 * read goes to that range at the time of access.
 */
using Dratanor.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class Cell : ICell
    {
        /// <summary>
        /// Range hands back this same object, typed as IRange.
        /// </summary>
        private readonly IRangeInternal _cell;

        public Cell(IRangeInternal cell)
        {
            _cell = cell;
        }

        #region Implementation of ICell

        public ICell ColumnEndCell
        {
            get { return _cell.ColumnEndCell; }
        }

        public int ColumnIndex
        {
            get { return _cell.ColumnIndex; }
        }

        public IRange MergeArea
        {
            get { return _cell.MergeArea; }
        }

        public IFont Font => _cell.Font;

        public HorizontalAlignment? HorizontalAlignment => _cell.HorizontalAlignment;

        public IInterior Interior => _cell.Interior;

        public string NumberFormat
        {
            get { return _cell.NumberFormat; }
        }

        public IRange Range
        {
            get { return _cell; }
        }

        public ICell RowEndCell
        {
            get { return _cell.RowEndCell; }
        }

        public int RowIndex
        {
            get { return _cell.RowIndex; }
        }

        /// <summary>
        /// Not cached; each read fetches the current value from the range, which
        /// CellExtensions.IsEmpty relies on.
        /// </summary>
        public object Value
        {
            get { return _cell.Value; }
        }

        #endregion
    }
}
