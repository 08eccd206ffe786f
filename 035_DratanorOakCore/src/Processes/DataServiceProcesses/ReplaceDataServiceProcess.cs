/*
 * Swaps the project's data service that has the same key as the given service for the given one.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

/// <summary>
/// Replaces a data service with a new one (matched by key).
/// </summary>
public sealed class ReplaceDataServiceProcess : IProcess<Project, Project>
{
    private readonly IDataService _dataService;

    public ReplaceDataServiceProcess(IDataService dataService)
    {
        _dataService = dataService;
    }

    public Project Resolve(Project project)
    {
        // Only the first service with a matching key is taken as the one to replace.
        var existing = project.DataServices.FirstOrDefault(x => x.Key == _dataService.Key);

        // If no service has that key, the project is returned as it is, and the new service is not
        // added.
        if (existing is null)
        {
            return project;
        }

        return project.WithDataServices(project.DataServices.Replace(existing, _dataService));
    }
}
