using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel.TransitionStateManagement;
using Dratanor.Oak.Core.ElementManagement;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public interface IStatefulCommandHandlerContainerFactory
    {
        /// <summary>
        /// Each call returns a new container.
        /// </summary>
        IStatefulCommandHandlerContainer Create();
    }
}
