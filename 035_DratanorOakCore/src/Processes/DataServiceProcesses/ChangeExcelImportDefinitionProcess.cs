/*
 * Swaps the import definition of the incoming Excel data service for the one given at
 * construction, and returns what the service's WithDefinition gives back.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class ChangeExcelImportDefinitionProcess : IProcess<ExcelDataService, ExcelDataService>
{
    private readonly IExcelImportDefinition _importDefinition;

    public ChangeExcelImportDefinitionProcess(IExcelImportDefinition importDefinition)
    {
        _importDefinition = importDefinition;
    }

    public ExcelDataService Resolve(ExcelDataService input)
    {
        return input.WithDefinition(_importDefinition);
    }
}
