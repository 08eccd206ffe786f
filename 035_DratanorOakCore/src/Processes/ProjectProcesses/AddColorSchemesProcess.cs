using Dratanor.Foundation;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using System.Collections.Immutable;
using DocumentProject = Dratanor.Oak.Core.DocumentModel.Project;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att lägga till nya färgscheman i projektet.
/// </summary>
public class AddColorSchemesProcess : IProcess<DocumentProject, DocumentProject>
{
    /// Listan med nya färgscheman att lägga till.
    private readonly ImmutableArray<CustomColorScheme> _newSchemes;
    
    /// <summary>
    /// Skapar en ny instans av AddColorSchemesProcess med angiven lista med färgscheman.
    /// </summary>
    /// <param name="newSchemes">Listan med nya färgscheman att lägga till.</param>
    public AddColorSchemesProcess(ImmutableArray<CustomColorScheme> newSchemes)
    {
        // The array is kept as given, and every call to Resolve adds the same schemes again to
        // whatever project it receives.
        _newSchemes = newSchemes;
    }
    
    /// <summary>
    /// Bearbetar projektet genom att lägga till nya färgscheman i projektets resurssamling.
    /// </summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med nya färgscheman.</returns>
    public DocumentProject Resolve(DocumentProject project) =>
        project.Resources
            .AddResources(_newSchemes)
            .Pipe(project.WithResources);
}
