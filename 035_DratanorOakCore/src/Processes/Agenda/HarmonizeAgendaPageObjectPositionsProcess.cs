using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.Agenda;

/// <summary>
/// Because each AgendaPageObject will include positioning information we want all AgendaPageObjects to share the same positioning information
/// </summary>
public sealed class HarmonizeAgendaPageObjectPositionsProcess : IProcess<Project, Project>
{
    /// <summary>
    /// When empty, any agenda object with positioning on can be the source. Otherwise only the
    /// listed keys can be the source.
    /// </summary>
    private readonly ImmutableArray<PageObjectKey> _pageObjectKeys;
    /// <summary>
    /// Set during the first pass and read in the second. It keeps its value after Resolve returns.
    /// </summary>
    private IPositionDefinition? _sourceAgendaPosition;

    /// <summary>
    /// Create a process that harmonizes the positions of all AgendaPageObjects.
    /// This is done by considering the Position of the first AgendaPageObject encountered and applying that to all other AgendaPageObjects.
    /// </summary>
    public static HarmonizeAgendaPageObjectPositionsProcess Create()
    {
        return new HarmonizeAgendaPageObjectPositionsProcess(ImmutableArray<PageObjectKey>.Empty);
    }

    /// <summary>
    /// Create a process that harmonizes the positions of all AgendaPageObjects.
    /// This is done by considering the Position of the first AgendaPageObject encountered and applying that to all other AgendaPageObjects.
    /// </summary>
    public static HarmonizeAgendaPageObjectPositionsProcess Create(ImmutableArray<PageObjectKey> pageObjectKeys)
    {
        return new HarmonizeAgendaPageObjectPositionsProcess(pageObjectKeys);
    }

    /// <summary>
    /// Create a process that harmonizes the positions of all AgendaPageObjects.
    /// This is done by considering the Position of the first AgendaPageObject encountered and applying that to all other AgendaPageObjects.
    /// </summary>
    /// <param name="pageObjectKey">The agendaPageObject to extract the position from</param>
    public static HarmonizeAgendaPageObjectPositionsProcess Create(PageObjectKey pageObjectKey)
    {
        return new HarmonizeAgendaPageObjectPositionsProcess(ImmutableArray.Create(pageObjectKey));
    }

    private HarmonizeAgendaPageObjectPositionsProcess(ImmutableArray<PageObjectKey> pageObjectKeys)
    {
        _pageObjectKeys = pageObjectKeys;
    }

    /// <summary>
    /// Only the first object that qualifies is taken as the source; later matches are ignored.
    /// </summary>
    private IAgendaPageObject ExtractAgendaPageObjectPosition(IAgendaPageObject pageObject)
    {
        if (_sourceAgendaPosition is null && pageObject.IncludePositioning)
        {
            if (_pageObjectKeys.IsEmpty || _pageObjectKeys.Contains(pageObject.Key))
            {
                _sourceAgendaPosition = pageObject.Position;
            }
        }

        return pageObject;
    }

    /// <summary>
    /// Objects with positioning off keep their own position. If no source was found, nothing
    /// changes.
    /// </summary>
    private IAgendaPageObject HarmonizeAgendaPageObjectPositions(IAgendaPageObject pageObject)
    {
        if (_sourceAgendaPosition is not null && pageObject.IncludePositioning)
        {
            return (IAgendaPageObject)pageObject.WithPosition(_sourceAgendaPosition);
        }

        return pageObject;
    }

    /// <summary>
    /// There are two passes, because every object has to be visited before any position can be
    /// applied.
    /// </summary>
    public Project Resolve(Project project)
    {
        // First use the first agendaPageObject with positioning activated to extract the position.
        project = ProjectVisitorModule.VisitPageObject<IAgendaPageObject>(project, ExtractAgendaPageObjectPosition);

        // Sets the extracted position all the agendaPageObjects with positioning activated.
        project = ProjectVisitorModule.VisitPageObject<IAgendaPageObject>(project, HarmonizeAgendaPageObjectPositions);

        return project;
    }
}
