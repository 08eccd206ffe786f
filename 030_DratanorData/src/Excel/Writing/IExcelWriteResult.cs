/*
 * Outcome of an Excel write: an optional exception, plus fault and success flags.
 */
using System;
using Dratanor.Foundation;

namespace Dratanor.Data.Excel.Writing
{
    public interface IExcelWriteResult
    {
        Maybe<Exception> Exception { get; }
        bool IsFaulted { get; }
        bool Success { get; }
    }
}
