/*
 * Exposes a single read-only DateTime timestamp that every implementing import task must supply.
 */
using System;

namespace Dratanor.Data
{
    public interface IDataImportTask
    {
        DateTime TimeStamp { get; }
    }
}
