namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders {
    using Dratanor.PowerPoint.Augmentation;
    using Foundation;
    using Oak.Core.Behavior;
    using Oak.Core.Cloning;
    using Oak.Core.DocumentModel;
    using Oak.Core.Processes;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;

    /// <summary>
    /// Builds page binders for slides: makes the page, adds it to the project, then binds each
    /// shape that yields page object info to a page object binder.
    /// </summary>
    public class PageBinderFactory : IPageBinderFactory {
        private readonly IUniqueKeyGenerator<PageKey> _pageKeyGenerator;
        private readonly IPageObjectBinderFactory _pageObjectBinderFactory;
        private readonly IPageSettingsFactory _pageSettingsFactory;
        private readonly IProjectInspection _projectInspection;
        private readonly IShapePageObjectInfoFactory _shapePageObjectInfoFactory;

        public PageBinderFactory(
            IPageObjectBinderFactory pageObjectBinderFactory,
            IShapePageObjectInfoFactory shapePageObjectInfoFactory,
            IPageSettingsFactory pageSettingsFactory,
            IUniqueKeyGenerator<PageKey> pageKeyGenerator,
            IProjectInspection projectInspection)
        {
            _pageObjectBinderFactory = pageObjectBinderFactory;
            _shapePageObjectInfoFactory = shapePageObjectInfoFactory;
            _pageSettingsFactory = pageSettingsFactory;
            _pageKeyGenerator = pageKeyGenerator;
            _projectInspection = projectInspection;
        }

        /// <summary>
        /// Lazy iterator: the pipeline stays suspended only while it is being enumerated, so
        /// callers must materialize it inside their own suspension.
        /// </summary>
        private IEnumerable<PageObjectBinder> CreateInitialPageObjects(ISlide slide, IGatedProjectPipeline projectPipeline, PageKey pageKey, IPresentationWriteBuffer presentationWriteBuffer)
        {
            // Shapes are synchronized first so the shape list and their tags are current before
            // page object info is read.
            slide.SynchronizeShapes();

            // Shapes for which the factory returns null are dropped; ordering comes from
            // PageObjectOrdering, so entries with null Data are bound last.
            var pageObjectIdentifiers = slide.Shapes
                .OfType<IShape>()
                .Select(_shapePageObjectInfoFactory.Create)
                .ExceptNulls()
                .OrderBy(PageObjectOrdering);
            
            // Order shape objects, ruined pageobjects go last
            using( projectPipeline.Suspend() )
                foreach( var pageObjectInfo in pageObjectIdentifiers ) {
                    yield return _pageObjectBinderFactory.CreatePageObjectBinder(
                        pageObjectInfo,
                        pageKey,
                        projectPipeline,
                        presentationWriteBuffer);
                }
        }

        private Page CreatePageFromSlide(ISlide slide, PageKey pageKey)
        {
            var pageSettings = _pageSettingsFactory.CreatePageSettings(slide);
            var page = Page.Create(pageKey, ImmutableArray<IPageObject>.Empty, pageSettings, true);
            return page;
        }

        /// <summary>
        /// Sort key: 0 for ordinary objects, 1 for plot definition references, 2 for entries whose
        /// Data is null; OrderBy is stable, so slide order holds within each group.
        /// </summary>
        private static int PageObjectOrdering(PageObjectInfo pageObjectInfo)
        {
            if( pageObjectInfo.Data == null ) {
                return 2; // Ruined containers go last
            }

            if( pageObjectInfo.Data.PageObject is IPlotDefinitionReference ) {
                return 1; // Plot definitions go after other objects
            }

            return 0; // Other objects go first
        }

        /// <summary>
        /// The page must be pushed before page object binders are created, because those binders
        /// push their own processes that expect the page to exist.
        /// </summary>
        public PageBinder CreatePageBinder(ISlide slide, PageKey pageKey, IGatedProjectPipeline projectPipeline, IPresentationWriteBuffer presentationWriteBuffer)
        {
            // Suspending keeps the page add and the pushes from the page object binders together
            // while the pipeline is suspended.
            using(projectPipeline.Suspend()) {
                var project = projectPipeline.LastInput;

                // Create the page from the tagged page settings of the slide
                var page = CreatePageFromSlide(slide, pageKey);

                // Push processes to add page to the document
                // After page is added, we can add page objects correctly
                projectPipeline.Push(
                    project.Document.Pages.Add(page)
                        .Pipe(project.Document.WithPages)
                        .Pipe(project.WithDocument));

                // Create page objects
                // The page objects will in turn push processes on the pipeline when they initialize
                var pageObjectBinders = CreateInitialPageObjects(slide, projectPipeline, pageKey, presentationWriteBuffer).ToArray();

                // ToArray above forces every binder to be created while the suspension is still
                // open.
                return PageBinder.Create(page, slide, pageObjectBinders, _pageObjectBinderFactory, _shapePageObjectInfoFactory, _pageSettingsFactory, projectPipeline, presentationWriteBuffer);
            }
        }

        /// <summary>
        /// A candidate key is reused only when one is given and no page in the last project input
        /// already has it; otherwise a fresh key is generated, so a duplicated slide gets its own
        /// key.
        /// </summary>
        public PageKey CreatePageKey(ISlide slide, PageKey? candidateKey, IGatedProjectPipeline projectPipeline)
        {
            if( candidateKey is not null && _projectInspection.FindPage(projectPipeline.LastInput, candidateKey.Value) is null ) {
                // The candidate key is not empty and has no associated page, we can use it
                return candidateKey.Value;
            }

            // Otherwise, we need to generate a new PageKey
            return _pageKeyGenerator.GetNext();
        }

        /// <summary>
        /// Returns null when the slide has no page key tag or the tag is empty.
        /// </summary>
        public PageKey? GetTaggedKey(ISlide slide)
        {
            // Retrieve page key from tag
            var serialized = slide.Tags.GetValueByName("GRUNT-PAGE");
            if( string.IsNullOrEmpty(serialized) ) {
                return null;
            }

            return PageKey.FromSerializedString(serialized);
        }
    }
}
