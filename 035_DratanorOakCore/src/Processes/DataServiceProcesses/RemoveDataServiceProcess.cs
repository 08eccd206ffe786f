using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

/// <summary>
/// Removes a data service from the project.
/// </summary>
/// <remarks>
/// Will only remove the data service if there is no data driven page object using it!
/// </remarks>
public sealed class RemoveDataServiceProcess : IProcess<Project, Project>
{
    private readonly DataServiceKey _dataServiceKey;

    public RemoveDataServiceProcess(DataServiceKey dataServiceKey)
    {
        _dataServiceKey = dataServiceKey;
    }

    /// <summary>
    /// Visits every data-driven page object first. If any still points at this key, the project
    /// comes back unchanged.
    /// </summary>
    public Project Resolve(Project project)
    {
        var inUse = false;

        project = ProjectVisitorModule.VisitPageObject<IDataDrivenPageObject>(project, pageObject =>
        {
            if (pageObject.DataSourceKey == _dataServiceKey)
            {
                inUse = true;
            }

            // Only used to detect use; every page object is returned as it is.
            return pageObject;
        });

        // Removing a service still in use would leave tables or charts with no data source.
        if (inUse)
        {
            return project;
        }

        project = ProjectVisitorModule.VisitDataService(project, dataService =>
        {
            if (dataService.Key != _dataServiceKey)
            {
                return dataService;
            }

            // Returning null drops this service from the project; all others are kept.
            return null;
        });

        return project;
    }
}
