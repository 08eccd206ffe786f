using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Binds a presentation to its session's pipeline: the pipeline is gated, so the binders can
    /// tell their own pushes from the presentation's, each slide gets a page binder under its tagged
    /// or a new key, and the project binder keeps them, the write buffer and the gated pipeline.
    /// </summary>
    public sealed class ProjectBinderFactory : IProjectBinderFactory
    {
        private readonly IEnvironment _environment;
        private readonly IPageBinderFactory _pageBinderFactory;
        private readonly IPresentationWriteBufferFactory _presentationWriteBufferFactory;
        private readonly ITagSynchronizerFactory _tagSynchronizerFactory;
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

        public ProjectBinderFactory(IPageBinderFactory pageBinderFactory, ITagSynchronizerFactory tagSynchronizerFactory,
            IPresentationWriteBufferFactory presentationWriteBufferFactory, ITopLevelExceptionHandler topLevelExceptionHandler,
            IEnvironment environment)
        {
            _pageBinderFactory = pageBinderFactory;
            _tagSynchronizerFactory = tagSynchronizerFactory;
            _presentationWriteBufferFactory = presentationWriteBufferFactory;
            _topLevelExceptionHandler = topLevelExceptionHandler;
            _environment = environment;
        }

        public IProjectBinder CreateProjectBinder(IProjectPipeline projectPipeline, IPresentation presentation)
        {
            var gatedPipeline = new GatedProjectPipeline(projectPipeline);
            var presentationWriteBuffer = _presentationWriteBufferFactory.Create(presentation);
            using (gatedPipeline.Suspend())
            {
                // Each page is pushed before the next key is chosen, so a copied slide's tagged key
                // that an earlier slide took gets a new one.
                var pageBinders = presentation.Slides
                    .Select(slide => _pageBinderFactory.CreatePageBinder(slide,
                        _pageBinderFactory.CreatePageKey(slide, _pageBinderFactory.GetTaggedKey(slide), gatedPipeline),
                        gatedPipeline, presentationWriteBuffer))
                    .ToArray();
                return ProjectBinder.Create(gatedPipeline, presentation, _tagSynchronizerFactory, pageBinders,
                    _topLevelExceptionHandler, _pageBinderFactory, _environment.GetCurrentVersion().ToVersion(), presentationWriteBuffer);
            }
        }
    }
}
