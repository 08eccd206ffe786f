/*
 * Holds the result of a write: success with an empty Maybe, or a fault carrying its exception.
 * Both constructors are private, so instances come only from FromSuccess and FromError, and
 * FromError rejects null. IsFaulted and Success are both derived from Exception.HasValue.
 */
using System;
using Dratanor.Foundation;

namespace Dratanor.Data.Excel.Writing
{
    internal class ExcelWriteResult : IExcelWriteResult
    {
        private ExcelWriteResult() => Exception = Maybe<Exception>.Empty;
        private ExcelWriteResult(Maybe<Exception> ex) => Exception = ex;
        public Maybe<Exception> Exception { get; }
        public bool IsFaulted => Exception.HasValue;
        public bool Success => !IsFaulted;
        
        public static ExcelWriteResult FromError(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));

            return new ExcelWriteResult(new Maybe<Exception>(exception));
        }

        public static ExcelWriteResult FromSuccess() => new ExcelWriteResult();
    }
}
