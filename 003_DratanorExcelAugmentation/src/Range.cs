using System;
using System.Linq;

using Dratanor.Excel;
using Dratanor.Foundation;
using Dratanor.Library;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A single or multi-cell range Augmentation provides a range-like facade for a set of cells in a collection of 
    /// worksheets identified as a range.
    /// </summary>
    internal sealed class Range : IRangeInternal, IRange
    {
        private readonly Dratanor.Excel.IRange _coreRange;
        private readonly IApplication _application;
        private readonly Lazy<Range> _columns;
        private readonly Lazy<Range> _entireColumns;
        private readonly Lazy<Range> _entireRows;
        private readonly Lazy<Font> _font;
        private readonly Lazy<Interior> _interior;
        private readonly Lazy<Range> _mergeArea;
        private readonly Lazy<Range> _rows;
        private readonly Lazy<Worksheet> _worksheet;

        public Range(IApplication application, Dratanor.Excel.IRange coreRange)
        {
            _application = application;
            _coreRange = coreRange;

            // Each wrapper is built once, on first access, and then reused. Collections created
            // from them share one Range instance per kind.
            _columns = new Lazy<Range>(() => new Range(application, _coreRange.Columns));
            _entireColumns = new Lazy<Range>(() => new Range(application, coreRange.EntireColumn));
            _entireRows = new Lazy<Range>(() => new Range(application, coreRange.EntireRow));
            _rows = new Lazy<Range>(() => new Range(application, _coreRange.Rows));
            _font = new Lazy<Font>(() => new Font(_coreRange.Font));
            _mergeArea = new Lazy<Range>(() => new Range(application, _coreRange.MergeArea));
            _interior = new Lazy<Interior>(() => new Interior(_coreRange.Interior));
            _worksheet = new Lazy<Worksheet>(() => new Worksheet(application, _coreRange.Worksheet));
        }

        /// <summary>
        /// The raw value stored in the cells of this range.
        /// </summary>
        object IRangeInternal.Value => _coreRange.Value2;

        /// <summary>
        /// The last cell reached when moving down the column from this range.
        /// </summary>
        public ICell ColumnEndCell
        {
            get
            {
                // End follows the same rule as Ctrl+Down: it stops at the edge of a block of
                // filled cells, which is not always the last used cell in the column.
                var coreCell = _coreRange.End(Direction.Down);
                return new Cell(new Range(_application, coreCell));
            }
        }

        /// <summary>
        /// The underlying column number is 1-based, so this index is 0-based. For example, column 1
        /// gives 0.
        /// </summary>
        public int ColumnIndex => _coreRange.Column - 1;

        /// <summary>
        /// A representation of all the columns in the worksheet that contains the specified range.
        /// </summary>
        public IColumnCollection Columns => new ColumnCollection(_columns.Value);

        /// <summary>
        /// The underlying Excel range.
        /// </summary>
        public Dratanor.Excel.IRange CoreRange => _coreRange;

        /// <summary>
        /// The number of cells in this range.
        /// </summary>
        public int Count => _coreRange.Count;

        /// <summary>
        /// A representation of all the columns in the worksheet that contains the specified range.
        /// </summary>
        public IEntireColumnCollection EntireColumns => new EntireColumnCollection(_entireColumns.Value);

        /// <summary>
        /// A representation of all the rows in the worksheet that contain the specified range.
        /// </summary>
        public IEntireRowCollection EntireRows => new EntireRowCollection(_entireRows.Value);

        /// <summary>
        /// Returns the font object.
        /// </summary>
        public IFont Font => _font.Value;

        /// <summary>
        /// Whether the row or column of this range is hidden.
        /// </summary>
        public bool Hidden
        {
            // Hidden is read as an object. Anything other than a boxed true, such as DBNull or
            // null, reads as false.
            get => _coreRange.Hidden is bool entireColumns && entireColumns;
            set => _coreRange.Hidden = value;
        }

        /// <summary>
        /// The horizontal alignment of the range.
        /// </summary>
        public HorizontalAlignment? HorizontalAlignment
        {
            get
            {
                var value = _coreRange.HorizontalAlignment;
                if (value == null)
                    return null;

                // DBNull, like null, means the cells disagree on alignment. Casting it would
                // throw, so both are reported as null.
                if (value is DBNull)
                    return null;

                var horizontalAlignment = (HorizontalAlignment)value;
                return horizontalAlignment;
            }
        }

        /// <summary>
        /// Returns the interior object.
        /// </summary>
        public IInterior Interior => _interior.Value;

        /// <summary>
        /// Returns a Range object that represents the merged range containing the specified cell. If the specified cell isn't in a merged range, this property returns the specified cell.
        /// </summary>
        public IRange MergeArea => _mergeArea.Value;

        /// <summary>
        /// Whether the cells in this range are merged.
        /// </summary>
        public MergeState MergeState
        {
            get
            {
                var mergeCells = _coreRange.MergeCells;

                // A null or DBNull value is read as Mixed, because the range then holds both
                // merged and unmerged cells and no single true or false applies.
                if (mergeCells == null || Convert.IsDBNull(mergeCells))
                    return MergeState.Mixed;

                if ((bool)mergeCells == false)
                    return MergeState.None;

                return MergeState.Complete;
            }
        }

        /// <summary>
        /// The name assigned to this range, or null if it has none.
        /// </summary>
        public IName Name
        {
            get
            {
                // Reading the name of a range that has none throws. Any exception here is turned
                // into a null result, so this getter never throws.
                try
                {
                    var coreName = _coreRange.Name;
                    return new Name(_application, coreName);
                }
                catch (Exception)
                {
                    return null;
                }                
            }
        }

        /// <summary>
        /// The number format mask.
        /// </summary>
        public string NumberFormat
        {
            get
            {
                var numberFormat = _coreRange.NumberFormat;
                // DBNull is returned when cells carry differing formats. It is mapped to null
                // rather than cast to string.
                if (numberFormat == null || Convert.IsDBNull(numberFormat))
                    return null;

                return (string)numberFormat;
            }
        }

        /// <summary>
        /// An integer from 0 to 7 that represents the level of grouping or outlining.
        /// </summary>
        public int OutlineLevel
        {
            get => _coreRange.OutlineLevel;
            set => _coreRange.OutlineLevel = value;
        }

        /// <summary>
        /// The last cell reached when moving right along the row from this range.
        /// </summary>
        public ICell RowEndCell
        {
            get
            {
                // Moving right stops at the edge of a block of filled cells, in the same way as
                // moving down.
                var coreCell = _coreRange.End(Direction.ToRight);
                return new Cell(new Range(_application, coreCell));
            }
        }

        /// <summary>
        /// The underlying row number is 1-based, so this index is 0-based.
        /// </summary>
        public int RowIndex => _coreRange.Row - 1;

        /// <summary>
        /// A representation of all the rows in the worksheet that contain the range.
        /// </summary>
        public IRowCollection Rows => new RowCollection(_rows.Value);

        /// <summary>
        /// The value stored in the cells of this range.
        /// </summary>
        public CellValueCollection Values
        {
            get
            {
                int columns = Columns.Count;
                int rows = Rows.Count;

                object[,] coreCellValueCollection;
                if (columns == 1 && rows == 1)
                {
                    // A single cell's Value2 is a scalar, not an array, so it is wrapped in a
                    // 1-based 1x1 array to match the shape returned for multi-cell ranges. For
                    // example, a lone cell holding 5 becomes an array whose only element sits at
                    // [1, 1].
                    coreCellValueCollection = (object[,])Array.CreateInstance(typeof(object), new int[] { 1, 1 }, new int[] { 1, 1 });
                    coreCellValueCollection[1, 1] = _coreRange.Value2;
                }
                else
                {
                    // For more than one cell, Value2 is taken to already be a 1-based
                    // two-dimensional object array. Both dimensions start at 1, and callers of
                    // CellValueCollection see the same bounds either way.
                    coreCellValueCollection = (object[,])_coreRange.Value2;
                }

                var cellValueCollection = new CellValueCollection(coreCellValueCollection);
                return cellValueCollection;
            }
        }

        /// <summary>
        /// The worksheet the range is on.
        /// </summary>
        public IWorksheet Worksheet => _worksheet.Value;

        /// <summary>
        /// Returns a Range object representing one or more cells at the specified offset relative to another Range object.
        /// </summary>
        /// <param name="index">Index.</param>      
        public IRangeInternal this[int index]
        {
            get
            {
                // The public index is 0-based and the underlying indexer is 1-based. For example,
                // index 0 reaches the first cell.
                var offsetRange = _coreRange[index + 1];
                return new Range(_application, offsetRange);
            }
        }

        /// <summary>
        /// Activates the cell or object that you specify.
        /// </summary>
        public void Activate()
        {
            _coreRange.Activate();
        }

        /// <summary>
        /// Gets a Characters object that represents a contiguous range of the characters in the text of the object, which is either a cell or a chart text object.
        /// </summary>
        /// <returns>Characters.</returns>
        public ICharacters Characters() => new Characters(_coreRange.Characters());

        /// <summary>
        /// Gets a Characters object that represents a contiguous range of the characters in the text of the object, which is either a cell or a chart text object.
        /// </summary>
        /// <param name="start">Start position of string, where the first indice is 0.</param>
        /// <param name="length">Length of the string delimited by the limit of the string.</param>
        /// <returns>Characters.</returns>
        public ICharacters Characters(int start, int length) => new Characters(_coreRange.Characters(start + 1, length));

        /// <summary>
        /// Returns a Cell object that represents a cell at the specified offset relative to another Range object.
        /// </summary>
        /// <param name="columnIndex">column index.</param>
        /// <param name="rowIndex">row index.</param>
        /// <returns>Range.</returns>
        public ICell GetCell(int columnIndex, int rowIndex)
        {
            // The underlying indexer takes the row first and then the column, both 1-based. This
            // signature takes the column first and both 0-based, so GetCell(2, 0) reaches row 1,
            // column 3 of this range.
            var coreRange = _coreRange[rowIndex + 1, columnIndex + 1];
            return new Cell(new Range(_application, coreRange));
        }

        public void Select() => _coreRange.Select();

        /// <summary>
        /// Sets the range collection of cell values.
        /// </summary>
        /// <param name="cellValueCollection">The cell value collection.</param>
        public void SetValues(CellValueCollection cellValueCollection)
        {
            // The array is written in one assignment, so its bounds should match this range's
            // shape.
            _coreRange.Value2 = cellValueCollection.Values;
        }
    }
}
