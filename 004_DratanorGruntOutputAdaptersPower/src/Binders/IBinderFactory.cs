/*
 * Declares factory methods that build binders for a slide, for a shape identified by page-object
 * and page keys, and for a whole presentation, each tied to a project pipeline.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using IShape = Dratanor.PowerPoint.IShape;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IBinderFactory
    {
        PageBinder CreatePageBinder(ISlide slide, IProjectPipeline projectPipeline);
        PageObjectBinder CreatePageObjectBinder(PageObjectKey pageObjectKey, PageKey pageKey, IShape shape, IProjectPipeline projectPipeline);
        /// <summary>
        /// Takes the same arguments as CreatePageObjectBinder and returns the same type.
        /// </summary>
        PageObjectBinder CreatePageObjectBinderRuntime(PageObjectKey pageObjectKey, PageKey key, IShape shape, IProjectPipeline projectPipeline);
        IProjectBinder CreateProjectBinder(IProjectPipeline projectPipeline, IPresentation presentation);
    }
}
