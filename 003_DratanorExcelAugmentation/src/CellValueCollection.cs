/*
 * Holds a grid of cell values in Excel's one-based, row-first layout and exposes it through
 * zero-based column-then-row accessors. The constructor rejects arrays whose lower bounds are not
 * 1, and CreateEmpty builds an array that passes. Equals compares shape and every element.
 * IsNullOrEmpty classifies single values for the emptiness checks.
 */
using System;

namespace Dratanor.Excel.Augmentation
{
    public sealed class CellValueCollection : IEquatable<CellValueCollection>
    {
        public static CellValueCollection CreateEmpty(int columns, int rows)
        {
            // Arguments come as columns, rows but the array is rows by columns; CreateEmpty(3, 2)
            // gives indices [1..2, 1..3], all null.
            var array = Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
            return new CellValueCollection((object[,])array);
        }

        public static bool IsNullOrEmpty(object cellValue)
        {
            if (cellValue == null)
                return true;

            // Int, double, bool, DateTime and decimal are treated as non-empty values here; other
            // non-string types fall through and count as empty.
            if (cellValue is int || cellValue is double || cellValue is bool || cellValue is DateTime || cellValue is decimal)
                return false;

            // A string is empty only at zero length, so whitespace counts as a value; any type not
            // listed above also lands here and returns true.
            var text = cellValue as string;
            return text == null || string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// Only the lower bounds are checked; the array reference is kept as is, so later changes
        /// by the caller show through.
        /// </summary>
        public CellValueCollection(object[,] values)
        {
            if (values.GetLowerBound(0) != 1)
                throw new ArgumentException("Array must have lower bound of 1");

            if (values.GetLowerBound(1) != 1)
                throw new ArgumentException("Array must have lower bound of 1");

            _values = values;
        }

        /// <summary>
        /// Dimension 1 holds columns and dimension 0 holds rows.
        /// </summary>
        public int ColumnCount
        {
            get { return _values.GetLength(1); }
        }

        public int RowCount
        {
            get { return _values.GetLength(0); }
        }

        internal object[,] Values
        {
            get { return _values; }
        }

        /// <summary>
        /// Zero-based column, then row, each shifted up by one; this[0, 2] reads _values[3, 1].
        /// </summary>
        public object this[int column, int row]
        {
            get { return _values[row + 1, column + 1]; }
        }

        /// <summary>
        /// Elements are compared with Equals, so a boxed int 1 and a double 1.0 make the
        /// collections unequal.
        /// </summary>
        public bool Equals(CellValueCollection other)
        {
            if (other == null)
                return false;
            if (object.ReferenceEquals(this, other))
                return true;

            // Compare lower bounds
            if (_values.GetLowerBound(0) != other._values.GetLowerBound(0))
                return false;
            if (_values.GetLowerBound(1) != other._values.GetLowerBound(1))
                return false;

            // Compare array sizes
            if (_values.GetLength(0) != other._values.GetLength(0))
                return false;
            if (_values.GetLength(1) != other._values.GetLength(1))
                return false;

            // Compare values
            for (int r = _values.GetLowerBound(0); r < _values.GetLowerBound(0) + _values.GetLength(0); r++)
            {
                for (int c = _values.GetLowerBound(1); c < _values.GetLowerBound(1) + _values.GetLength(1); c++)
                {
                    object v1 = _values[r, c];
                    if (v1 == null)
                    {
                        if (other._values[r, c] != null)
                            return false;
                    }
                    else
                    {
                        if (false == v1.Equals(other._values[r, c]))
                            return false;
                    }
                }
            }

            return true;
        }

        public object GetValue(int column, int row)
        {
            return _values[row + 1, column + 1];
        }

        /// <summary>
        /// Writes in place into the held array; a column or row outside the grid throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetValue(int column, int row, object value)
        {
            _values[row + 1, column + 1] = value;
        }

        // Collection always indexed with ranks 1 conforming to Excel range values.
        private readonly object[,] _values;
    }
}
