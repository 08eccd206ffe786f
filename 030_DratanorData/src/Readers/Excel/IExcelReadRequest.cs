/*
 * Describes one Excel read: the workbook file, its interaction mode and the components to read
 * from it.
 */
using Dratanor.Data.Primitives.Excel;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Data.Readers.Excel
{
    public interface IExcelReadRequest
    {
        ImmutableArray<IExcelReadRequestComponent> Components { get; }

        IFilePath FilePath { get; }

        WorkbookInteraction ReadWriteMode { get; }
    }
}
