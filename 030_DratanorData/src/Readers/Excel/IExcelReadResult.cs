/*
 * Outcome of an Excel read: per-component results, plus an overall exception and fault flag.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Data.Readers.Excel
{
    public interface IExcelReadResult
    {
        ImmutableArray<IExcelReadResultComponent> Components { get; }

        Exception? Exception { get; }

        Boolean IsFaulted { get; }
    }
}
