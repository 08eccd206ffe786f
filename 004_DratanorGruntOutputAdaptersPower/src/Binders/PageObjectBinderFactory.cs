/*
 * Builds `PageObjectBinder` instances that tie a slide shape to a page object in the project
 * carried by a gated project pipeline. `CreatePageObjectBinder` takes the pipeline's last project
 * and merges the shape's loaded page object, data service and resources into the page through
 * `AddPageObjectToPage`, then pushes the result. If loading already failed, or the merge throws,
 * it pushes an error page object for that shape instead. Before an object is added, a duplicate
 * key leads to a clone with plot references retargeted to the target page, a clashing data service
 * gets a fresh key, and custom bounds are shifted by how far the shape moved since its bounds were
 * saved. `CreatePageObjectBinderRuntime` skips all merging and only wraps an existing key with a
 * new tag synchronizer.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using System.IO;

    using Dratanor.Data.DataServices;
    using Dratanor.Data.Localization;
    using Dratanor.Foundation;
    using Dratanor.Library.Extensions;
    using Dratanor.Library.Geometry;
    using Dratanor.Library.IO;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Processes;
    using Dratanor.Oak.Core.Cloning;
    using Dratanor.Oak.Core.Configuration;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    using Logger = Dratanor.Logging.Logger;

    public class PageObjectBinderFactory : IPageObjectBinderFactory
    {
        private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;

        private readonly IErrorPageObjectFactory _errorPageObjectFactory;

        private readonly IFileSystem _fileSystem;

        private readonly IPowerPointGraphics _graphics;

        private readonly IUniqueCloner<IPageObject> _pageObjectCloner;

        private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;

        private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;

        private readonly IProjectInspection _projectInspection;

        private readonly IResultInspection _resultInspection;

        private readonly IRuntimeConfiguration _runtimeConfiguration;

        private readonly IPageObjectTagSynchronizerFactory _tagSynchronizerFactory;

        public PageObjectBinderFactory(
            IPowerPointGraphics graphics,
            IUniqueCloner<IPageObject> pageObjectCloner,
            IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator,
            IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
            IRuntimeConfiguration runtimeConfiguration,
            IPageObjectResourceDataFactory pageObjectResourceDataFactory,
            IPageObjectTagSynchronizerFactory tagSynchronizerFactory,
            IErrorPageObjectFactory errorPageObjectFactory,
            IProjectInspection projectInspection,
            IResultInspection resultInspection,
            IFileSystem fileSystem)
        {
            _graphics = graphics;
            _pageObjectCloner = pageObjectCloner;
            _pageObjectKeyGenerator = pageObjectKeyGenerator;
            _dataServiceKeyGenerator = dataServiceKeyGenerator;
            _runtimeConfiguration = runtimeConfiguration;
            _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
            _tagSynchronizerFactory = tagSynchronizerFactory;
            _errorPageObjectFactory = errorPageObjectFactory;
            _projectInspection = projectInspection;
            _resultInspection = resultInspection;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Shifts a custom-positioned object by the move between the bounds stored in the shape's
        /// tags and the shape's current left/top; only the offset is applied, not any size change.
        /// The object comes back unchanged for non-custom positions, for missing saved bounds and
        /// for tiny moves. Example: saved at (100, 50) and shape now at (110, 45) give deltaX 10
        /// and deltaY -5, so the bounds are offset by (10, -5).
        /// </summary>
        private IPageObject AdjustPageObjectPosition(
            IPageObject pageObject,
            IShape shape,
            IPageObjectTagSynchronizer synchronizer)
        {
            if(!(pageObject.Position is CustomPositionDefinition customPosition))
            {
                return pageObject;
            }

            var originalBounds = synchronizer.LoadBounds();
            if(!originalBounds.HasValue)
            {
                return pageObject;
            }

            var newBounds = new Rectangle(shape.Left, shape.Top, shape.Width, shape.Height);

            var deltaX = newBounds.Left - originalBounds.Value.X;
            var deltaY = newBounds.Top - originalBounds.Value.Y;

            // The sum of absolute deltas decides whether the shape moved: deltas 0.3 and 0.4 sum
            // to 0.7, which is under 1, so nothing is changed.
            if(Math.Abs(deltaX) + Math.Abs(deltaY) < 1)
            {
                return pageObject;
            }

            return customPosition.Bounds
                .Offset(deltaX, deltaY)
                .Pipe(customPosition.WithBounds)
                .Pipe(pageObject.WithPosition);
        }

        /// <summary>
        /// Clones the object, then, if the clone references a plot definition whose owning page
        /// object sits on another page, tries to repoint it to a plot definition on the target
        /// page. Any failed lookup along the way returns the plain clone.
        /// </summary>
        private IPageObject Clone(Project project, PageKey pageKey, IPageObject pageObject)
        {
            pageObject = _pageObjectCloner.Clone(pageObject);
            if(!(pageObject is IPlotDefinitionReference foundPlotDefinitionReference))
            {
                return pageObject;
            }

            var plotDefinition = _projectInspection.FindPlotDefinition(project, foundPlotDefinitionReference.PlotKey);
            if(plotDefinition == null)
            {
                return pageObject;
            }

            var originalPageObjectKey = plotDefinition.PageObjectKey;
            var originalPageObject = _projectInspection.FindPageObject(project, originalPageObjectKey);
            if(originalPageObject == null)
            {
                return pageObject;
            }

            var originalPage = _projectInspection.FindPage(project, originalPageObjectKey);
            if(originalPage == null)
            {
                return pageObject;
            }

            // The referenced plot already lives on the target page, so the reference is kept as
            // is.
            if(originalPage.Key == pageKey)
            {
                return pageObject;
            }

            // Materialised once so that the filter below can test every candidate against all
            // existing plot references without re-running the project search.
            var plotDefinitionReferences = _projectInspection
                .FindPageObjects<IPlotDefinitionReference>(project)
                .ToImmutableArray();

            // Candidates are plot definitions owned by an existing page object on the target page
            // and not referenced by any plot reference yet. The one whose position is closest to
            // the original owner's position wins. Non-custom positions score `double.MaxValue`, so
            // they sort last but can still be picked when nothing better exists.
            var newPlotDefinition = _projectInspection.FindPlotDefinitions(project)
                .Where(x => _projectInspection.FindPage(project, x.PageObjectKey)?.Key == pageKey)
                .Where(x => !plotDefinitionReferences.Any(pref => pref.PlotKey == x.PlotDefinition.Key))
                .Select(x => (PageObject: _projectInspection.FindPageObject(project, x.PageObjectKey), x.PlotDefinition))
                .Where(x => x.PageObject != null)
                .OrderBy(x => this.PositionDifference(x.PageObject.Position, originalPageObject.Position))
                .Select(x => x.PlotDefinition)
                .FirstOrDefault();

            if(newPlotDefinition == null)
            {
                return pageObject;
            }

            // The pattern variable was bound to the cloned object, so the new plot key is applied
            // to the clone, not to the input.
            pageObject = foundPlotDefinitionReference.WithPlotKey(newPlotDefinition.Key);
            return pageObject;
        }

        /// <summary>
        /// Sums the absolute differences of centre X, centre Y, width and height. Example: centres
        /// (10, 10) and (13, 14), widths 50 and 48, equal heights give 3 + 4 + 2 + 0 = 9.
        /// </summary>
        private double PositionDifference(IPositionDefinition position1, IPositionDefinition position2)
        {
            if(position1 is CustomPositionDefinition c1 && position2 is CustomPositionDefinition c2)
            {
                return Math.Abs(c1.Bounds.CenterX - c2.Bounds.CenterX) + Math.Abs(c1.Bounds.CenterY - c2.Bounds.CenterY)
                       + Math.Abs(c1.Bounds.Width - c2.Bounds.Width) + Math.Abs(c1.Bounds.Height - c2.Bounds.Height);
            }

            // A pair in which either side is not a custom position counts as maximally different.
            return double.MaxValue;
        }

        /// <summary>
        /// Adds the data service to the project. If its key is already in use, the service first
        /// takes a new key from the generator and the page object's data source key is set to that
        /// key, so the object still points at its own service.
        /// </summary>
        private (Project, IDataDrivenPageObject) UpdateDataService(
            Project project,
            IDataDrivenPageObject pageObject,
            IDataService dataService)
        {
            var existingDataService = _projectInspection.FindDataService(project, dataService.Key);
            if(existingDataService != null)
            {
                dataService =
                    dataService.WithKey(_dataServiceKeyGenerator.GetNext());
                pageObject = pageObject.WithDataSourceKey(dataService.Key);
            }

            project = project.DataServices
                .Add(dataService)
                .Pipe(project.WithDataServices);
            return new ValueTuple<Project, IDataDrivenPageObject>(project, pageObject);
        }

        /// <summary>
        /// Order matters here: cloning comes first so that the data service update acts on the
        /// clone, and the position is adjusted on the final object. Resources are merged before the
        /// page object is dictated into the page, in one composite process. Returns the updated
        /// project and the key the object ended up with.
        /// </summary>
        public (Project, PageObjectKey) AddPageObjectToPage(
            Project project,
            PageKey pageKey,
            IShape shape,
            IPageObject pageObject,
            IDataService dataService,
            ImmutableArray<IResourceItem> resources,
            IPageObjectTagSynchronizer synchronizer)
        {
            // When the key already exists in the project, the object goes through `Clone` before
            // it is added.
            var existingPageObject = _projectInspection.FindPageObject(project, pageObject.Key);
            if(existingPageObject != null)
            {
                pageObject = this.Clone(project, pageKey, pageObject);
            }

            if(pageObject is IDataDrivenPageObject dataDrivenPageObject && dataService != null)
            {
                var updated = UpdateDataService(project, dataDrivenPageObject, dataService);
                project = updated.Item1;
                pageObject = updated.Item2;
            }

            pageObject = this.AdjustPageObjectPosition(pageObject, shape, synchronizer);

            project = CompositeProjectProcess
                .Create(
                    new MergeMissingResourcesProcess(resources),
                    new DictatePageObjectProcess(pageKey, pageObject))
                .Resolve(project);

            return (project, pageObject.Key);
        }

        /// <summary>
        /// Works on `projectPipeline.LastInput` and throws if the page is not found there. The
        /// binder is returned for both the success and the error path, holding whichever key was
        /// finally used.
        /// </summary>
        public PageObjectBinder CreatePageObjectBinder(
            PageObjectInfo pageObjectInfo,
            PageKey pageKey,
            IGatedProjectPipeline projectPipeline,
            IPresentationWriteBuffer presentationWriteBuffer)
        {
            var project = projectPipeline.LastInput;
            var foundPage = _projectInspection.FindPage(project, pageKey);
            if(foundPage == null)
            {
                throw new InvalidOperationException("Could not find page");
            }

            var pageObjectKey = pageObjectInfo.PageObjectKey;
            var data = pageObjectInfo.Data;
            var shape = pageObjectInfo.Shape;
            var synchronizer = pageObjectInfo.Synchronizer;
            var exception = pageObjectInfo.Exception;

            if(data != null)
            {
                try
                {
                    (project, pageObjectKey) = this.AddPageObjectToPage(
                        project,
                        pageKey,
                        shape,
                        data.PageObject,
                        data.DataService.HasValue ? data.DataService.Value : null,
                        data.Resources,
                        synchronizer);

                    projectPipeline.Push(project);
                }
                catch(Exception exc)
                {
                    Logger.Log(exc);
                    exception = exc;
                }
            }
            else if(exception == null)
            {
                exception = new InvalidOperationException("Data is null, but no exception");
            }

            if(exception != null)
            {
                // If the key is already present in the project, the error object takes a new key
                // from the generator instead.
                if(_projectInspection.FindPageObject(project, pageObjectKey) != null)
                {
                    pageObjectKey = _pageObjectKeyGenerator.GetNext();
                }

                // The error object's text is localised with the runtime's default culture.
                var pageObject = _errorPageObjectFactory.CreateErrorPageObject(
                    pageObjectKey,
                    shape,
                    exception,
                    LocalizationInfo.FromCulture(this._runtimeConfiguration.DefaultCulture));

                var process = new DictatePageObjectProcess(pageKey, pageObject);
                projectPipeline.Push(process);
            }

            return new PageObjectBinder(
                pageKey,
                pageObjectKey,
                shape,
                projectPipeline,
                _pageObjectResourceDataFactory,
                _graphics,
                synchronizer,
                _runtimeConfiguration,
                _projectInspection,
                _errorPageObjectFactory,
                _fileSystem,
                presentationWriteBuffer);
        }

        /// <summary>
        /// Does no project lookup or merging. It builds a fresh tag synchronizer from the shape's
        /// tags and binds the given key as is.
        /// </summary>
        public PageObjectBinder CreatePageObjectBinderRuntime(
            PageObjectKey pageObjectKey,
            PageKey pageKey,
            IShape autoShape,
            IGatedProjectPipeline projectPipeline,
            IPresentationWriteBuffer presentationWriteBuffer)
        {
            var synchronizer = _tagSynchronizerFactory.Create(autoShape.Tags);
            return new PageObjectBinder(
                pageKey,
                pageObjectKey,
                autoShape,
                projectPipeline,
                _pageObjectResourceDataFactory,
                _graphics,
                synchronizer,
                _runtimeConfiguration,
                _projectInspection,
                _errorPageObjectFactory,
                _fileSystem,
                presentationWriteBuffer);
        }
    }
}
