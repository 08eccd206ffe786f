/*
 * Puts the stored filter in place of each project filter whose FilterCore key equals its own and
 * returns the visited project; filters with other keys pass through as they are.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class ChangeFilterProcess : IProcess<Project, Project>
    {
        private readonly IFilter _newFilter;

        public ChangeFilterProcess(IFilter newFilter)
        {
            _newFilter = newFilter;
        }

        public Project Resolve(Project project)
        {
            return project.VisitFilter(filter => filter.FilterCore.Key == _newFilter.FilterCore.Key ? _newFilter : filter);
        }
    }
}
