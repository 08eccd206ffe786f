using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att lägga till en resurspost i ett projekt.
/// </summary>
public sealed class AddResourceItemProcess : IProcess<Project, Project>
{
    /// <summary>
    /// Skapar en ny instans av AddResourceItemProcess med angiven resurspost.
    /// </summary>
    /// <param name="resourceItem">Resursposten som ska läggas till i projektet.</param>
    public AddResourceItemProcess(IResourceItem resourceItem)
    {
        // The stored item is passed to AddResource unchanged on each call, and any replacement or
        // duplicate handling is left to the resource collection.
        _resourceItem = resourceItem;
    }
    
    /// Referensen till resursposten som ska läggas till.
    private readonly IResourceItem _resourceItem;

    /// <summary>
    /// Bearbetar projektet genom att lägga till resursposten i projektets resurssamling.
    /// </summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med den nya resursposten.</returns>
    public Project Resolve(Project project)
    {
        // The project is immutable here, so the new collection has to be attached with
        // WithResources or the addition is lost.
        var resources = project.Resources.AddResource(_resourceItem);
        return project.WithResources(resources);
    }
}
