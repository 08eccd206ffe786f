/*
 * Undo/redo step that switches the project pipeline between the project current at construction
 * and a new project. Each direction pushes only when the pipeline still holds that direction's
 * starting project, so a step that is out of date does nothing.
 */
using Dratanor.History;

namespace Dratanor.Oak.Core.History;

public class ProjectHistoryTransition : IHistoryTransition
{
    private readonly Dratanor.Oak.Core.DocumentModel.Project _newProject;
    private readonly Dratanor.Oak.Core.DocumentModel.Project _oldProject;
    private readonly Dratanor.Oak.Core.Processes.IProjectPipeline _projectPipeline;

    public ProjectHistoryTransition(Dratanor.Oak.Core.Processes.IProjectPipeline projectPipeline,
        Dratanor.Oak.Core.DocumentModel.Project newProject)
    {
        _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
        _newProject = newProject ?? throw new ArgumentNullException(nameof(newProject));

        // The old project is captured here, so the transition must be built before the new project
        // is pushed.
        _oldProject = projectPipeline.LastResult.Project;
    }

    public void Progress()
    {
        // Only push if this transition is still the current one
        if (_projectPipeline.LastResult.Project == _oldProject)
            _projectPipeline.Push(_newProject);
    }

    public void Regress()
    {
        // Only push old project if we're going backward from the current one
        if (_projectPipeline.LastResult.Project == _newProject)
            _projectPipeline.Push(_oldProject);
    }
}
