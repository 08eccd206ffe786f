/*
 * Error for a read range that is too large, carrying the ExceedType, the allowed maximum and the
 * actual value, stored as given without range checks.
 */
using Dratanor.Data.Readers.Excel.Exceptions;

namespace Dratanor.Oak.Core.Data.Errors
{
    public sealed class RangeExceedsLegalReadSizeErrorMessage : IDataErrorMessage
    {
        public RangeExceedsLegalReadSizeErrorMessage(ExceedType type, int max, int actual)
        {
            Type = type;
            Max = max;
            Actual = actual;
        }

        public int Actual { get; }

        public int Max { get; }

        public ExceedType Type { get; }
    }
}
