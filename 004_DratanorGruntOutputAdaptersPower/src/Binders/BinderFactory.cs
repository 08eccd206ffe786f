/*
 * Builds the binders that tie a PowerPoint presentation, its slides and their shapes to a project
 * model held in an IProjectPipeline. CreateProjectBinder yields one page binder per slide.
 * CreatePageBinder picks a page key, pushes an empty page, then reads each shape tagged as a page
 * object. CreatePageObjectBinder loads the tag data, and PlacePageObjectToProject merges it into
 * the project, re-keying duplicated page objects and data services and shifting custom bounds by
 * how far the shape moved. Project changes are made inside projectPipeline.Suspend() scopes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exceptions;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Logging;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.Foundation.ObjectExtensions;
using static Dratanor.Library.Extensions.RectangleExtensions;
using IShape = Dratanor.PowerPoint.IShape;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders {
    /// <summary>
    /// Also creates the PageBinder and ProjectBinder instances it returns, passing itself in, so
    /// those binders can ask it for further page and page object binders.
    /// </summary>
    public class BinderFactory : IBinderFactory {
        private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
        private readonly IEnvironment _environment;
        private readonly IPowerPointGraphicsFactory _graphicsFactory;
        /// <summary>
        /// Supplies a fresh page key when a slide has no usable GRUNT-PAGE tag or its tagged key is
        /// already used in the project.
        /// </summary>
        private readonly IUniqueKeyGenerator<PageKey> _pageKeyGenerator;
        /// <summary>
        /// Gives a page object a new identity when a loaded object's key already exists in the
        /// project, as happens when the same tagged shape is read twice.
        /// </summary>
        private readonly IUniqueCloner<IPageObject> _pageObjectCloner;
        /// <summary>
        /// Supplies a replacement key when a loaded data service's key is already in the project.
        /// </summary>
        private readonly IRenderPipelineGateway _pipelineGateway;
        private readonly ITagSynchronizerFactory _tagSynchronizerFactory;
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

        /// <summary>
        /// Width and height come from the layout. The font is the theme's primary font, or
        /// FontFamilyKey.Invalid when the theme has none. Colors are the ten theme base colors in
        /// BaseColorIndices order.
        /// </summary>
        public static PageSettings CreatePageSettings(ICustomLayout customLayout) {
            if (customLayout == null) { throw new ArgumentNullException(nameof(customLayout)); }
            var fontFamilyKey = ResolveDefaultFontKey(customLayout);
            var colors = ResolvePageColors(customLayout);
            return new PageSettings(customLayout.Width, customLayout.Height, fontFamilyKey, colors);
        }

        public BinderFactory(
            IPowerPointGraphicsFactory      graphicsFactory,
            ITagSynchronizerFactory         tagSynchronizerFactory,
            IRenderPipelineGateway          pipelineGateway,
            IEnvironment                    environment,
            ITopLevelExceptionHandler       topLevelExceptionHandler,
            IUniqueCloner<IPageObject>      pageObjectCloner,
            IUniqueKeyGenerator<PageKey>    pageKeyGenerator,
            IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator) {
            _graphicsFactory = graphicsFactory;
            _tagSynchronizerFactory = tagSynchronizerFactory ?? throw new ArgumentNullException(nameof(tagSynchronizerFactory));
            _pipelineGateway = pipelineGateway;
            _environment = environment;
            _topLevelExceptionHandler = topLevelExceptionHandler;
            _pageObjectCloner = pageObjectCloner;
            _pageKeyGenerator = pageKeyGenerator;
            _dataServiceKeyGenerator = dataServiceKeyGenerator;
        }

        /// <summary>
        /// Moves a custom-positioned page object by the distance its shape moved since the bounds
        /// were saved in the tags. For example, saved X=100, Y=50 and a shape now at Left=103.5,
        /// Top=50 give dx=3.5, dy=0, so the bounds shift by (3.5, 0). A shape at 100.4, 50.3 sums
        /// to 0.7 and is left unchanged. Objects with other position kinds, or with no saved
        /// bounds, are returned as they are.
        /// </summary>
        private IPageObject AdjustPageObjectPosition(IPageObject        pageObject,
                                                     IShape             shape,
                                                     PageObjectTagSynchronizer synchronizer) {
            if (!(pageObject.Position is CustomPositionDefinition cpd)) { return pageObject; }
            var originalBounds = synchronizer.LoadBounds();
            if (!originalBounds.HasValue) { return pageObject; }
            var shapeBounds = new Library.Geometry.Rectangle(shape.Left, shape.Top, shape.Width, shape.Height);
            var dx = shapeBounds.Left - originalBounds.Value.X;
            var dy = shapeBounds.Top - originalBounds.Value.Y;
            if (Math.Abs(dx) + Math.Abs(dy) < 1) { return pageObject; } // hardcoded one point sensitivity
            // Offsets the custom bounds, wraps them in the position definition, then puts that
            // position on the page object.
            return cpd.Bounds.Offset(dx, dy).Pipe(cpd.WithBounds).Pipe(pageObject.WithPosition);
        }

        /// <summary>
        /// The order here fixes each color's index in the PowerPointThemeBaseColorCollection built
        /// by ResolvePageColors, so reordering changes which color sits at which position.
        /// </summary>
        private static IEnumerable<ThemeColorSchemeIndex> BaseColorIndices() {
            yield return ThemeColorSchemeIndex.Dark1;
            yield return ThemeColorSchemeIndex.Light1;
            yield return ThemeColorSchemeIndex.Dark2;
            yield return ThemeColorSchemeIndex.Light2;
            yield return ThemeColorSchemeIndex.Accent1;
            yield return ThemeColorSchemeIndex.Accent2;
            yield return ThemeColorSchemeIndex.Accent3;
            yield return ThemeColorSchemeIndex.Accent4;
            yield return ThemeColorSchemeIndex.Accent5;
            yield return ThemeColorSchemeIndex.Accent6;
        }

        /// <summary>
        /// Lazy: a slide is bound, and the project changed, only when the caller enumerates this
        /// sequence.
        /// </summary>
        private IEnumerable<PageBinder> CreateInitialPageBinders(
            IProjectPipeline projectPipeline,
            IPresentation    presentation)
        { foreach (var slide in presentation.Slides) { yield return CreatePageBinder(slide, projectPipeline); } }

        /// <summary>
        /// Yields a binder for each shape whose GRUNT-PAGEOBJECT tag is not empty.
        /// </summary>
        private IEnumerable<PageObjectBinder> CreateInitialPageObjects(
            ISlide                slide,
            IProjectPipeline      projectPipeline,
            PageKey               pageKey)
        {
            // Brings the slide's shape collection up to date before it is enumerated.
            slide.SynchronizeShapes();
            foreach (var shape in slide.Shapes.OfType<IShape>()) {
                var tags = shape.Tags;
                var tagValue = tags.GetValueByName("GRUNT-PAGEOBJECT");
                if (tagValue == string.Empty) { continue; }
                PageObjectBinder po;
                try {
                    var pageObjectKey = PageObjectKey.FromSerializedString(tagValue);
                    po = CreatePageObjectBinder(pageObjectKey, pageKey, shape, projectPipeline);
                } catch (Exception exc) {
                    Logger.Log(exc);
                    continue;
                }
                // Kept outside the try block because C# does not allow yield return inside a try
                // that has a catch clause.
                yield return po;
            }
        }

        private static Page CreatePageFromSlide(ISlide slide, PageKey pageKey) {
            var pageSettings = CreatePageSettings(slide.CustomLayout);
            // The page starts with no objects. PlacePageObjectToProject adds them one by one
            // through DictatePageObjectProcess.
            return new Page(pageKey, ImmutableArray<IPageObject>.Empty, pageSettings);
        }

        private static PageKey CreatePageKey(
            ISlide                              slide,
            Project                             project,
            IUniqueKeyGenerator<PageKey>        keyGenerator) {
            // A tagged key is reused only if no page in the project already has it. For example, a
            // duplicated slide carries its source's tag, so the second copy gets a fresh key from
            // the generator.
            var maybeTaggedKey = GetTaggedKey(slide);
            if (maybeTaggedKey.HasValue && !project.FindPage(maybeTaggedKey.Value).HasValue) {
                return maybeTaggedKey.Value;
            }
            return keyGenerator.GetNext();
        }

        private static PageKey? GetTaggedKey(ISlide slide) {
            var pageKeyString = slide.Tags.GetValueByName("GRUNT-PAGE"); 
            // A null or empty tag means the slide has no stored key.
            if (string.IsNullOrEmpty(pageKeyString)) { return null; }
            return PageKey.FromSerializedString(pageKeyString);
        }

        /// <summary>
        /// Merges one loaded page object, its data service and its resources into the project, then
        /// pushes the result once. It returns the object as stored, whose key may differ from the
        /// loaded one.
        /// </summary>
        private IPageObject PlacePageObjectToProject(
            PageKey pageKey, IShape shape, IProjectPipeline projectPipeline,
            PageObjectTagSynchronizer synchronizer, PageObjectResourceData data) {
            var project = projectPipeline.LastInput;
            var pageObject = data.PageObject;

            // PageObject clone check
            if (project.FindPageObject(pageObject.Key).HasValue) {
                // The key is already in use, so the object is cloned to get a new identity.
                pageObject = _pageObjectCloner.Clone(pageObject);
                if (pageObject is IPlotDefinitionReference pdr) {
                    var pdResult = project.FindPlotDefinition(pdr.PlotKey);
                    var originalPageObject = pdResult.PipeMaybe(x => x.FindParent<IPageObject>());
                    var originalPage = pdResult.PipeMaybe(x => x.FindParent<Page>());
                    // Applies only when the referenced plot definition belongs to a page object on
                    // a different page, meaning the object was pasted onto another page.
                    if (originalPage.HasValue && originalPageObject.HasValue && originalPage.Value.Key != pageKey) {
                        // copy/paste to another page
                        var plotByPosition = project.FindPage(pageKey)
                            .PipeMaybe(p => p.Objects
                                .SelectMany(po => po.GetPlotDefinitions().Select(pd => (po, pd))))
                            .GetValueOrDefault(Enumerable.Empty<(IPageObject po, IPlotDefinition pd)>())
                            .Where(x => !project.FindPlotDefinitionReferences(x.pd.Key).Any()) // do not reuse plot definitions that have references
                            .OrderBy(x => PositionDifference(x.po.Position, originalPageObject.Value.Position))
                            .Select(x => x.pd)
                            .MaybeFirst();
                        if (plotByPosition.HasValue) { pageObject = pdr.WithPlotKey(plotByPosition.Value.Key); }
                    }
                }
            }

            // DataService clone check
            if (pageObject is IDataDrivenPageObject ddpo) {
                if (data.DataService.HasValue) {
                    var ds = data.DataService.Value;
                    // A data service key that already exists gets a new key, and the page object
                    // is repointed to it. In either case the service is then added to the project.
                    // Data services loaded for objects that are not data driven are not added.
                    if (project.FindDataService(ds.Key).HasValue) {
                        ds = ds.WithKey(_dataServiceKeyGenerator.GetNext());
                        pageObject = ddpo.WithDataSourceKey(ds.Key);
                    }
                    project = project.DataServices.Add(ds).Pipe(project.WithDataServices);
                }
            }

            project = new MergeMissingResourcesProcess(data.Resources).ProcessProject(project);
            // Runs after cloning and re-keying, so the offset applies to the object that is
            // finally stored.
            pageObject = AdjustPageObjectPosition(pageObject, shape, synchronizer);
            project = new DictatePageObjectProcess(pageKey, pageObject).ProcessProject(project);
            // One push carries all the changes made above.
            projectPipeline.Push(project);
            return pageObject;
        }

        /// <summary>
        /// Sums the differences in center X, center Y, width and height. For example, centers
        /// (100,50) and (110,50) with heights 80 and 90 and equal widths give 10+0+0+10=20. Any
        /// non-custom position gives double.MaxValue, so it sorts last.
        /// </summary>
        private double PositionDifference(IPositionDefinition position1, IPositionDefinition position2) {
            if (position1 is CustomPositionDefinition cp1) {
                if (position2 is CustomPositionDefinition cp2) {
                    return Math.Abs(cp1.Bounds.CenterX - cp2.Bounds.CenterX) +
                           Math.Abs(cp1.Bounds.CenterY - cp2.Bounds.CenterY) +
                           Math.Abs(cp1.Bounds.Width   - cp2.Bounds.Width  ) +
                           Math.Abs(cp1.Bounds.Height  - cp2.Bounds.Height );
                }
            }
            return double.MaxValue;
        }

        private static FontFamilyKey ResolveDefaultFontKey(ICustomLayout customLayout) {
            var theme = customLayout.SlideMaster.Theme;
            // A missing primary font yields FontFamilyKey.Invalid rather than an exception.
            var fontMaybe = ThemeExtension.GetPrimaryFont(theme);
            if (fontMaybe.HasValue) { return new FontFamilyKey(fontMaybe.Value.Name); }
            return FontFamilyKey.Invalid;
        }

        private static PowerPointThemeBaseColorCollection ResolvePageColors(ICustomLayout customLayout) {
            var themeColors = customLayout.SlideMaster.Theme.ColorScheme;
            // The colors are read from the slide master's theme color scheme, in BaseColorIndices
            // order.
            return BaseColorIndices()
                .Select(i => themeColors[i])
                .Select(x => x.ToColor())
                .Pipe(ImmutableArray.ToImmutableArray)
                .Pipe(x => new PowerPointThemeBaseColorCollection(x));
        }

        public PageBinder CreatePageBinder(ISlide slide, IProjectPipeline projectPipeline) {
            using (projectPipeline.Suspend()) {
                var project = projectPipeline.LastInput;
                var pageKey = CreatePageKey(slide, project, _pageKeyGenerator);
                var page = CreatePageFromSlide(slide, pageKey);
                // The page is pushed before its objects are read, so the LastInput that
                // PlacePageObjectToProject starts from already contains this page.
                projectPipeline.Push(project.Document.Pages.Add(page).Pipe(project.Document.WithPages).Pipe(project.WithDocument));
                // ToArray forces every shape to be bound while the pipeline is still suspended.
                var pageObjectBinders = CreateInitialPageObjects(slide, projectPipeline, pageKey).ToArray();
                return PageBinder.Create(page, slide, pageObjectBinders, projectPipeline, _pipelineGateway, this);
            }
        }

        public PageObjectBinder CreatePageObjectBinder(PageObjectKey pageObjectKey,
                                                       PageKey       pageKey,
                                                       IShape        shape,
                                                       IProjectPipeline projectPipeline) {
            var tags = shape.Tags;
            // The synchronizer reads and writes this shape's tags and is given the current
            // environment version. The same instance is handed to the binder.
            var tagSynchronizer = new PageObjectTagSynchronizer(_tagSynchronizerFactory.Create(tags), _environment.GetCurrentVersion());
            IPageObject pageObject;
            using (projectPipeline.Suspend()) {
                try {
                    var data = tagSynchronizer.Load();
                    pageObject = PlacePageObjectToProject(pageKey, shape, projectPipeline, tagSynchronizer, data);
                } catch (LoadTagException exc) {
                    if (projectPipeline.LastInput.FindPageObject(pageObjectKey).HasValue) {
                        pageObjectKey = PageObjectKey.CreateUnique();
                    }
                    pageObject = PageObjectBinder.CreateErrorPageObject(pageObjectKey, shape, exc);
                    projectPipeline.Push(new DictatePageObjectProcess(pageKey, pageObject));
                }
                // Uses pageObject.Key rather than pageObjectKey, because cloning may have replaced
                // the key.
                return new PageObjectBinder(pageKey, pageObject.Key, shape, projectPipeline, _graphicsFactory, tagSynchronizer);
            }
        }

        /// <summary>
        /// Unlike CreatePageObjectBinder, this loads no tag data and makes no changes to the
        /// project. It only binds the shape to the given key.
        /// </summary>
        public PageObjectBinder CreatePageObjectBinderRuntime(PageObjectKey pageObjectKey,
                                                              PageKey pageKey,
                                                              IShape autoShape,
                                                              IProjectPipeline projectPipeline) {
            var tags = autoShape.Tags;
            var tagSynchronizer = new PageObjectTagSynchronizer(_tagSynchronizerFactory.Create(tags), _environment.GetCurrentVersion());
            var pageObjectBinder = new PageObjectBinder(pageKey, pageObjectKey, autoShape, projectPipeline, _graphicsFactory, tagSynchronizer);
            return pageObjectBinder;
        }

        /// <summary>
        /// The page binders are passed as a lazy sequence, so slides are bound only when
        /// ProjectBinder.Create enumerates it.
        /// </summary>
        public IProjectBinder CreateProjectBinder(
            IProjectPipeline    projectPipeline,
            IPresentation       presentation) {
            using (projectPipeline.Suspend()) {
                var pageBinders = CreateInitialPageBinders(projectPipeline, presentation);
                return ProjectBinder.Create(projectPipeline, presentation, _tagSynchronizerFactory, pageBinders, _topLevelExceptionHandler, this, _environment.GetCurrentVersion());
            }
        }
    }
}
