/*
 * Produces a copy of the Excel data service given at construction, with its file path replaced by
 * the given one; both arguments are required, and null throws ArgumentNullException.
 */
using Dratanor.Data.DataServices;
using Dratanor.Library;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class ChangeExcelDataServiceFilePathProcess : IProcess<IDataService, IDataService>
{
    private readonly ExcelDataService _dataService;
    private readonly IFilePath _filePath;

    public ChangeExcelDataServiceFilePathProcess(IFilePath filePath, ExcelDataService dataService)
    {
        _filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        _dataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
    }

    public IDataService Resolve(IDataService input)
    {
        return _dataService.WithFilePath(_filePath);
    }
}
