/*
 * Binds one PowerPoint shape to one page object in the project pipeline, in both directions. Tag
 * changes reported by the synchronizer come in through OnTagChange, which folds the shape's data
 * into the latest project and pushes it; a failure on that stream pushes an error page object
 * instead. Renders go out in two steps: HandleBegin decides from hashes whether a new render is
 * needed and starts it, then HandleEnd queues the result onto the shape through the write buffer
 * and saves the page object's data and bounds back into the shape tags. The mutable _pageObjectKey
 * and _rootCache are shared between these callbacks.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders {
    using Dratanor.Data.Localization;
    using Dratanor.Elements;
    using Dratanor.Foundation;
    using Dratanor.Library;
    using Dratanor.Library.Geometry;
    using Dratanor.Library.IO;
    using Dratanor.Logging;
    using Dratanor.PowerPoint.Augmentation;
    using Elements.Results;
    using Exceptions;
    using Oak.Core.Configuration;
    using Oak.Core.Behavior;
    using Oak.Core.Behavior.Processes;
    using Oak.Core.DocumentModel;
    using Oak.Core.IO;
    using Oak.Core.Processes.ProjectProcesses;
    using Oak.Core.Processes;
    using Office.Exceptions;
    using System;
    using System.Threading.Tasks;
    using System.Reactive.Linq;

    public sealed class PageObjectBinder : IPageObjectBinder {
        /// <summary>
        /// Tag name holding the hash of the last render applied to the shape; ApplyRender writes it
        /// and HandleBegin compares against it to skip unchanged renders.
        /// </summary>
        private const string c_renderHashStorageKey = "GRUNT-RENDERHASH";
        private readonly IErrorPageObjectFactory _errorPageObjectFactory;
        private readonly IFileSystem _fileSystem;
        private readonly IPowerPointGraphics _graphics;
        private readonly PageKey _pageKey;
        private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;
        private readonly IPresentationWriteBuffer _presentationWriteBuffer;
        private readonly IProjectInspection _projectInspection;
        private readonly IProjectPipeline _projectPipeline;
        private readonly string _renderNonce;
        private readonly IRuntimeConfiguration _runtimeConfiguration;
        private readonly IShape _shape;
        private readonly IDisposable _subscription;
        private readonly IPageObjectTagSynchronizer _synchronizer;
        /// <summary>
        /// Not readonly because OnTagChange may adopt the key carried by incoming shape data.
        /// </summary>
        private PageObjectKey _pageObjectKey;
        /// <summary>
        /// Element of the last render seen by HandleBegin, used to drop repeated notifications for
        /// the same render.
        /// </summary>
        private Element? _rootCache;

        public PageObjectBinder(PageKey pageKey, PageObjectKey pageObjectKey, IShape shape, IGatedProjectPipeline projectPipeline, IPageObjectResourceDataFactory pageObjectResourceDataFactory, IPowerPointGraphics graphics, IPageObjectTagSynchronizer synchronizer, IRuntimeConfiguration runtimeConfiguration, IProjectInspection projectInspection, IErrorPageObjectFactory errorPageObjectFactory, IFileSystem fileSystem, IPresentationWriteBuffer presentationWriteBuffer)
        {
            _pageKey = pageKey;
            _pageObjectKey = pageObjectKey;
            _shape = shape;
            _projectPipeline = projectPipeline;
            _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
            _graphics = graphics;
            _synchronizer = synchronizer;
            _runtimeConfiguration = runtimeConfiguration;
            _projectInspection = projectInspection;
            _errorPageObjectFactory = errorPageObjectFactory;
            _fileSystem = fileSystem;
            _presentationWriteBuffer = presentationWriteBuffer;

            // Five-character random string passed with every Render call made by this binder.
            _renderNonce = RandomGenerator.String(5);
            // The subscription starts as soon as the binder exists and is kept so Dispose can end
            // it.
            _subscription = _synchronizer.ExternalChange
                .Subscribe(OnTagChange, OnExternalChangeError);
        }

        public PageObjectKey PageObjectKey => _pageObjectKey;

        public IShape Shape => _shape;

        /// <summary>
        /// Runs inside the presentation write buffer, so all shape mutations happen there rather
        /// than on the render task.
        /// </summary>
        private void ApplyRender(PowerPointGraphicsResult obj)
        {
            var (rawHashCode, painting, bounds) = obj;
            var hashCode = rawHashCode;
            var background = painting;
            try {
                // Storing the new hash first means a later HandleBegin with the same hash returns
                // early.
                _shape.Tags.Add(c_renderHashStorageKey, hashCode);

                _shape.Top = bounds.Top;
                _shape.Left = bounds.Left;
                _shape.Width = bounds.Width;
                _shape.Height = bounds.Height;

                _shape.SetBackgroundImage(background);
                _shape.Name = "Grunt object " + hashCode;
                _shape.Visible = true;
            }
            catch( Exception ex ) {
                // Failures are logged, not rethrown, so one bad shape does not stop the write
                // buffer.
                Logger.Log(new ElementsRenderException("Could not render", ex));
            } finally {
                // The background is a file path; it is deleted in finally, whether or not the
                // shape update succeeded.
                _fileSystem.DeleteFile(background);
            }
        }

        private void OnExternalChangeError(Exception ex)
        {
            PushErrorObject(ex);
        }

        private void OnTagChange(PageObjectResourceData data)
        {
            // Combine current project with the new data from the shape
            var project = _projectPipeline.LastInput;
            // The returned key can differ from the current one when the shape carried an unused
            // key.
            var (newProject, newPageObjectKey) = UpdateProjectFromResourceData(project, _pageKey, _pageObjectKey, data);

            // Store the updated PageObjectKey in the binder
            _pageObjectKey = newPageObjectKey;
            // The whole recomputed project is pushed in one step.
            _projectPipeline.Push(newProject);
        }

        private void PushErrorObject(Exception ex)
        {
            // The error object is built with the binder's current key and the default culture, so
            // it replaces the page object at that key.
            _projectPipeline.Push(
                new DictatePageObjectProcess(
                    _pageKey,
                    _errorPageObjectFactory.CreateErrorPageObject(
                        PageObjectKey,
                        _shape,
                        ex,
                        LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture))));
        }

        /// <summary>
        ///     Updates a project from resource data, and returns the possibly updated PageObjectKey
        /// </summary>
        private (Project Project, PageObjectKey PageObjectKey) UpdateProjectFromResourceData(Project project, PageKey pageKey, PageObjectKey pageObjectKey, PageObjectResourceData data)
        {
            var pageObjectKeyToUse = pageObjectKey;
            // Example: binder key A, data key B. If B is absent from the project, the binder
            // adopts B; if B exists (a pasted copy of another shape), the data is rekeyed to A; if
            // B equals A nothing changes.
            if( data.PageObject.Key != pageObjectKey ) {
                if( _projectInspection.FindPageObject(project, data.PageObject.Key) is null ) {
                    // The key does not exist; we can keep it
                    pageObjectKeyToUse = data.PageObject.Key;
                } else {
                    // The key exists; this is a copy/paste of a PageObject. Rekey the data
                    data = data.WithPageObjectKey(pageObjectKey);
                }
            }

            // Update the project
            project = new DictatePageObjectProcess(
                    pageKey,
                    data.PageObject,
                    pageObjectKey)
                .Resolve(project);
            // The data service is dictated only when the shape data carries one.
            if( data.DataService.HasValue ) {
                project = new DictateDataServiceProcess(data.DataService.Value)
                    .Resolve(project);
            }

            // Resource merging runs last, after the page object and data service are in place.
            project = new MergeMissingResourcesProcess(data.Resources)
                .Resolve(project);

            return (project, pageObjectKeyToUse);
        }

        public void Dispose()
        {
            // The subscription is ended before the synchronizer it listens to is disposed.
            _subscription.Dispose();
            _synchronizer.Dispose();
        }

        /// <summary>
        /// Returns null when nothing needs handling; returns a completed task with no render when
        /// the hash is unchanged, so HandleEnd still runs.
        /// </summary>
        public Task<PageObjectBinderHandleResult>? HandleBegin(IPageObject pageObject, RenderResult renderResult)
        {
            // Ignore errors
            if( pageObject is ErrorPageObject ) {
                return null;
            }

            // Ignore if renderResult has same root object
            if( renderResult.Element == _rootCache ) {
                // Reached when the same element arrives again, whatever its hash.
                return null;
            }

            // Cache the RenderResults root object to detect if subsequent renderings are required
            _rootCache = renderResult.Element;

            // Ignore if shape is not GRUNT bound
            string existingHash;
            try {
                existingHash = _shape.Tags.GetValueByName(c_renderHashStorageKey);
            }
            catch( InvalidObjectException ) {
                // A shape whose tags cannot be read is skipped; _rootCache is already set, so the
                // same element will not be retried.
                return null;
            }

            // Calculate new hash
            var newHash = _graphics.GetArtifactHashCode(renderResult);

            // Skip if hash is unchanged
            if( existingHash == newHash ) {
                // The null render tells HandleEnd there is nothing to write to the slide.
                return Task.FromResult(new PageObjectBinderHandleResult(pageObject, renderResult, null));
            }

            // Attempt a rendering
            var isleRenderingTask = _graphics.Render(renderResult, newHash, _renderNonce);
            // Graphics aware of the render disabled                    
            if( isleRenderingTask is null ) {
                // A null task from Render means rendering is disabled.
                return null;
            }

            // Return a merged task
            return isleRenderingTask.ContinueWith(x => new PageObjectBinderHandleResult(pageObject, renderResult, x.Result));
        }

        /// <summary>
        /// Writes any new render, then saves tags unless the result is an error object or the
        /// change came from PowerPoint itself.
        /// </summary>
        public void HandleEnd(PageObjectBinderHandleResult taskResult, GatedProjectPipelineSource source)
        {
            var (pageObject, renderResult, renderApplication) = taskResult;
            if( renderApplication is not null ) {
                // Write a new render to the slide
                _presentationWriteBuffer.Write(() => ApplyRender(renderApplication));
            }

            if( renderResult.IsErrorPageObject() ) {
                return;
            }

            // Changes that came from PowerPoint are not written back to the shape tags.
            if( source == GatedProjectPipelineSource.PowerPoint ) {
                // Do not bind to gesture changes
                return;
            }

            // Retrieve tag contents from slide
            var project = _projectPipeline.LastResult.Project;
            // Data is taken from the latest pipeline result, not from the page object passed in.
            var data = _pageObjectResourceDataFactory.Create(project, pageObject.Key);
            // Synchronizing first makes the bounds read below reflect the shape's current position
            // and size.
            _shape.ForceSynchronize();
            _synchronizer.SaveBounds(new Rectangle(_shape.Left, _shape.Top, _shape.Width, _shape.Height));
            _synchronizer.Save(data);
        }
    }
}
