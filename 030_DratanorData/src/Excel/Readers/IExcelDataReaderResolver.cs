/*
 * Chooses which IExcelDataReader handles a given range and reading instruction.
 */
using Dratanor.Data.Reading.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Readers
{
    public interface IExcelDataReaderResolver
    {
        IExcelDataReader Resolve(RangeDefinition range, ReadingInstruction readingInstructions);
    }
}
