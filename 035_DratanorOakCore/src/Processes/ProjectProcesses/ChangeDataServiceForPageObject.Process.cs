using System;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att ändra dataservice för specifikt sidobjekt i ett projekt.
/// </summary>
/// <typeparam name="T">Typen av dataservice (måste implementera IDataService).</typeparam>
public class ChangeDataServiceForPageObjectProcess<T> : IProcess<Project, Project>
    where T : class, IDataService
{
    private readonly PageObjectKey _pageObjectKey;
    private readonly IProcess<T, T> _process;
    
    /// <summary>
    /// Skapar en ny instans av ChangeDataServiceForPageObjectProcess med angiven nyckel och process.
    /// </summary>
    /// <param name="pageObjectKey">Nyckeln för sidobjektet.</param>
    /// <param name="process">Processen för att ändra dataservicen.</param>
    public ChangeDataServiceForPageObjectProcess(PageObjectKey pageObjectKey, IProcess<T,T> process)
    {
        _pageObjectKey = pageObjectKey;
        _process = process ?? throw new ArgumentNullException(nameof(process));
    }
    
    /// <summary>
    /// Bearbetar projektet genom att hitta sidobjektet och ändra dataservicen.
    /// </summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad dataservice.</returns>
    public Project Resolve(Project project)
    {
        // This holds the last matching object found during the visit; the visit is used only to
        // search, and its returned project is discarded.
        IDataDrivenPageObject? pageObject = null;

        project.VisitPageObject<IDataDrivenPageObject>(x =>
            x.Key == _pageObjectKey ? x.Pipe(found => pageObject = found) : x);

        // No data-driven object with this key means there is no data service to change.
        if (pageObject == null)
        {
            return project;
        }
        
        var dataServiceKey = pageObject.DataSourceKey;
        
        // Only a data service of type T whose key matches the object's data source is changed, so
        // a service of another type is left as it was.
        project = project.VisitDataService<T>(x =>
            x.Key == dataServiceKey ? _process.Resolve(x) : x);

        return project;
    }
}
