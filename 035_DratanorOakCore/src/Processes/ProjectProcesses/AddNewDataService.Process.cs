using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att lägga till en ny dataservice i ett projekt.
/// </summary>
public sealed class AddNewDataServiceProjectProcess : IProcess<Project, Project>
{
    /// <summary>
    /// Skapar en ny instans av AddNewDataServiceProjectProcess med angiven dataservice.
    /// </summary>
    /// <param name="dataService">Dataservicen som ska läggas till i projektet.</param>
    public AddNewDataServiceProjectProcess(IDataService dataService)
    {
        // The same instance is added on each Resolve, and this class does no duplicate check of
        // its own, so what happens on a repeat key depends on the collection's Add.
        DataService = dataService;
    }
    
    /// <summary>Hämtar dataservicen som ska läggas till.</summary>
    public IDataService DataService { get; }
    
    /// <summary>
    /// Bearbetar projektet genom att lägga till dataservicen i projektets dataservice-samling.
    /// </summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med den nya dataservicen.</returns>
    public Project Resolve(Project project) => 
        project.DataServices
            .Add(DataService)
            .Pipe(project.WithDataServices);
}
