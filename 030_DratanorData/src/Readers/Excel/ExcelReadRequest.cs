/*
 * Immutable carrier for one Excel read: the file to open, how the workbook may be interacted with,
 * and the components to read.
 */
using Dratanor.Data.Primitives.Excel;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Data.Readers.Excel
{
    public sealed class ExcelReadRequest : IExcelReadRequest
    {
        public ImmutableArray<IExcelReadRequestComponent> Components { get; }

        public IFilePath FilePath { get; }

        public WorkbookInteraction ReadWriteMode { get; }

        /// <summary>
        /// Stores the arguments unchanged and checks none of them.
        /// </summary>
        public ExcelReadRequest(IFilePath filePath, ImmutableArray<IExcelReadRequestComponent> components, WorkbookInteraction readWriteMode)
        {
            FilePath = filePath;
            Components = components;
            ReadWriteMode = readWriteMode;
        }
    }
}
