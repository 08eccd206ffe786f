using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A step that takes a project and returns the resulting project.
    /// </summary>
    public interface IProjectProcess
    {
        /// <summary>
        /// Called by the operation to process the project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        Project ProcessProject(Project project);
    }
}
