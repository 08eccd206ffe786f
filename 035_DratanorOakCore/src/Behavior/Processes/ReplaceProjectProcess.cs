/*
 * Swaps a project for the one supplied at construction: Resolve ignores its input and always
 * returns that stored project.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public class ReplaceProjectProcess : IProcess<Project, Project>
{
    private Project _project;

    public ReplaceProjectProcess(Project Project)
    {
        _project = Project;
    }

    public Project Resolve(Project input)
    {
        return _project;
    }
}
