/*
 * Exception that records which kind of limit was exceeded, the allowed maximum and the actual
 * value; it passes no message to the base class.
 */
using System;

namespace Dratanor.Oak.Core.Data.Exceptions;

public sealed class DataLimitExceededException : Exception
{
    public DataLimitExceededException(ExceedType exceedType, int max, int actual)
    {
        ExceedType = exceedType;
        Max = max;
        Actual = actual;
    }

    public int Actual { get; }
    public ExceedType ExceedType { get; }
    public int Max { get; }
}
