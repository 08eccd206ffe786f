/*
 * Replaces the reading instruction inside an Excel data service's definition and returns a service
 * built from the updated definition. It takes the Excel service type directly rather than the
 * general data service interface.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Reading.Excel;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class SetExcelDataServiceReadingInstructionProcess : IProcess<ExcelDataService, ExcelDataService>
{
    private readonly ReadingInstruction _readingInstruction;

    public SetExcelDataServiceReadingInstructionProcess(ReadingInstruction readingInstruction)
    {
        _readingInstruction = readingInstruction;
    }

    public ExcelDataService Resolve(ExcelDataService input)
    {
        // Only the reading instruction changes; the rest of the import definition is kept.
        return input.WithDefinition(input.Definition.WithReadingInstruction(_readingInstruction));
    }
}
