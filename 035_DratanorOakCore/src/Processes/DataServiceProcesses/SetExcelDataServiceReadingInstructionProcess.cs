using Dratanor.Data.DataServices;
using Dratanor.Data.Reading.Excel;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

/// <summary>
/// Holds a reading instruction meant for an ExcelDataService.
/// </summary>
public sealed class SetExcelDataServiceReadingInstructionProcess : IProcess<ExcelDataService, ExcelDataService>
{
    private readonly ReadingInstruction _readingInstruction;

    public SetExcelDataServiceReadingInstructionProcess(ReadingInstruction readingInstruction)
    {
        _readingInstruction = readingInstruction;
    }
}
