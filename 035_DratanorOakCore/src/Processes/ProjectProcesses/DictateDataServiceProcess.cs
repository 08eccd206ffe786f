using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Puts a data service in the project whatever it held before: it replaces the service with the
/// same key, or is added when the project has none.
/// </summary>
public sealed class DictateDataServiceProcess : IProcess<Project, Project>
{
    private readonly IDataService _dataService;

    public DictateDataServiceProcess(IDataService dataService)
    {
        _dataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
    }

    public Project Resolve(Project input)
    {
        var index = input.DataServices.IndexOf(input.DataServices.FirstOrDefault(x => x.Key == _dataService.Key));
        return input.WithDataServices(index < 0 ? input.DataServices.Add(_dataService) : input.DataServices.SetItem(index, _dataService));
    }
}
