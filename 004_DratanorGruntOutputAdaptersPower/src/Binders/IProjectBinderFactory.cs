/*
 * Builds a project binder that connects a project pipeline to a PowerPoint presentation.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IProjectBinderFactory
    {
        IProjectBinder CreateProjectBinder(IProjectPipeline projectPipeline, IPresentation presentation);
    }
}
