/*
 * Write request that wraps the raw cell data. Null data is rejected with ArgumentNullException.
 */
using System;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Excel.Writing
{
    public sealed class ExcelWriteRequest : IExcelWriteRequest
    {
        public ExcelWriteRequest(IRawData<ContentCell> data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public IRawData<ContentCell> Data { get; }
    }
}
