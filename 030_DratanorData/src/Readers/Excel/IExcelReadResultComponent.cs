/*
 * Result of one request component: cells read, an optional exception and fault flag, and its
 * source request.
 */
using Dratanor.RawData;
using Dratanor.Data.Infrastructure;
using System;

namespace Dratanor.Data.Readers.Excel
{
    public interface IExcelReadResultComponent
    {
        RawData<ContentCell> Data { get; }

        Exception? Exception { get; }

        Boolean IsFaulted { get; }

        IExcelReadRequestComponent Source { get; }
    }
}
