/*
 * Describes the result of reading SpreadsheetML: optional raw cell data, an optional exception, a
 * fault flag and the workbook.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.SpreadsheetML;
using System;

namespace Dratanor.Data.Readers.SpreadsheetML
{
    public interface ISpreadsheetMLReadResult
    {
        Maybe<RawData<ContentCell>> Data { get; }

        Maybe<Exception> Exception { get; }

        bool Faulted { get; }

        Workbook Workbook { get; }
    }
}
