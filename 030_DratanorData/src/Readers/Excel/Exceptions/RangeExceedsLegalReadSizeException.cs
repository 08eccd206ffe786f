namespace Dratanor.Data.Readers.Excel.Exceptions
{
    using System;

    /// <summary>
    /// Thrown when a range to be read holds more rows, columns or cells than an import may take.
    /// </summary>
    public class RangeExceedsLegalReadSizeException : Exception
    {
        public RangeExceedsLegalReadSizeException(ExceedType type, int max, int actual)
            : base($"The range exceeds the legal read size: {actual} {type} where at most {max} may be read")
        {
            this.Type = type;
            this.Max = max;
            this.Actual = actual;
        }

        public int Actual { get; }

        public int Max { get; }

        public ExceedType Type { get; }
    }
}
