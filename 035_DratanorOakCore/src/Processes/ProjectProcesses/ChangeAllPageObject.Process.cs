using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att ändra alla sidobjekt i ett projekt.
/// </summary>
public sealed class ChangeAllPageObjectProcess : IProcess<Project, Project>
{
    /// <summary>
    /// Skapar en ny instans av ChangeAllPageObjectProcess med angiven process.
    /// </summary>
    /// <param name="process">Processen för att ändra sidobjektet.</param>
    public ChangeAllPageObjectProcess(IProcess<IPageObject, IPageObject> process)
    {
        // The process is applied to every page object, so it must return its input unchanged for
        // objects it does not handle.
        _process = process;
    }
    
    /// Referensen till den process som ska köras för varje sidobjekt.
    private readonly IProcess<IPageObject, IPageObject> _process;

    /// <summary>
    /// Bearbetar projektet genom att ändra alla sidobjekt med den angivna processen.
    /// </summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrade sidobjekt.</returns>
    public Project Resolve(Project project) =>
        project.VisitPageObject(_process.Resolve);
}
