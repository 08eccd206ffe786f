/*
 * Keeps a PowerPoint slide and the Grunt page model in step in both directions. Slide events
 * (shape inserted or removed, and layout, theme or background changes) become new page object
 * binders or processes pushed onto the gated project pipeline. HandleBegin applies a computed
 * PageResult back to the slide: it drops binders whose keys vanished, creates hidden placeholder
 * shapes and binders for new keys, tags the slide with the page key and starts each binder's
 * render. HandleEnd then hands the per-object results collected by RenderPage to the matching
 * binders. Shapes are tied to page objects through a "GRUNT-PAGEOBJECT" tag holding the serialized
 * key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public sealed class PageBinder : IPageBinder
{
    private PageSettings CreatePageSettings(ISlide slide) => _pageSettingsFactory.CreatePageSettings(slide);
    /// <summary>
    /// Both slide-event mappers ignore their arguments and return the bound slide, so every layout,
    /// theme or background event becomes a recalculation of that slide's page settings.
    /// </summary>
    private ISlide SlideOnBackgroundChanged(Dratanor.Events.Arguments.DataEventArgs<IFillBrush> a) => _slide;
    private ISlide SlideOnCustomLayoutChanged(EventArgs a) => _slide;
    private readonly IPageObjectBinderFactory _pageObjectBinderFactory;
    private readonly IBinderCollection<IPageObjectBinder> _pageObjectBinders;
    private readonly IPageSettingsFactory _pageSettingsFactory;
    private readonly IPresentationWriteBuffer _presentationWriteBuffer;
    private readonly IGatedProjectPipeline _projectPipeline;
    private readonly IShapePageObjectInfoFactory _shapePageObjectInfoFactory;
    private readonly ISlide _slide;
    private readonly IDisposable _subscriptions;
    /// <summary>
    /// Holds the last PageResult applied, so HandleBegin can skip a result whose data equals it.
    /// </summary>
    private Maybe<PageResult> _lastPageResult;
    /// <summary>
    /// Keys whose binder is being built; SlideOnShapeInserted ignores shapes tagged with one of
    /// these keys.
    /// </summary>
    private HashSet<PageObjectKey> _pageObjectsInCreation = new HashSet<PageObjectKey>();
    private EventSource<IPageBinder, EventArgs> _pageChanged;
    /// <summary>
    /// Key last written to the slide's "GRUNT-PAGE" tag; it starts as Empty, so the first
    /// qualifying Grunt result always writes the tag.
    /// </summary>
    private PageKey _taggedPageKey = PageKey.Empty;
    private Page _page;
    /// <summary>
    /// The constructor already subscribes to slide events; the existing binders are then tracked
    /// without creating or tagging any shapes.
    /// </summary>
    public static PageBinder Create(Page page, ISlide slide, IEnumerable<PageObjectBinder> pageObjectBinders, IPageObjectBinderFactory pageObjectBinderFactory, IShapePageObjectInfoFactory shapePageObjectInfoFactory, IPageSettingsFactory pageSettingsFactory, IGatedProjectPipeline projectPipeline, IPresentationWriteBuffer presentationWriteBuffer)
    {
        PageBinder pageBinder = new PageBinder(page, slide, shapePageObjectInfoFactory, pageObjectBinderFactory, pageSettingsFactory, projectPipeline, presentationWriteBuffer);
        foreach (PageObjectBinder pageObjectBinder in pageObjectBinders) pageBinder.Track(pageObjectBinder);
        return pageBinder;
    }

    private PageBinder(Page page, ISlide slide, IShapePageObjectInfoFactory shapePageObjectInfoFactory, IPageObjectBinderFactory pageObjectBinderFactory, IPageSettingsFactory pageSettingsFactory, IGatedProjectPipeline projectPipeline, IPresentationWriteBuffer presentationWriteBuffer)
    {
        _page = page;
        _slide = slide;
        _shapePageObjectInfoFactory = shapePageObjectInfoFactory;
        _pageObjectBinderFactory = pageObjectBinderFactory;
        _pageSettingsFactory = pageSettingsFactory;
        _projectPipeline = projectPipeline;
        _presentationWriteBuffer = presentationWriteBuffer;
        _pageObjectBinders = new BinderCollection<IPageObjectBinder>();
        // All three slide subscriptions are disposed together in Dispose; errors in the page
        // settings stream are logged rather than ending the subscription silently.
        _subscriptions = StableCompositeDisposable.Create(EventObservable.From(_slide.Shapes.Inserted).Subscribe(SlideOnShapeInserted), EventObservable.From(_slide.Shapes.Removed).Subscribe(SlideOnShapeRemoved), PageSettingsChanged(_slide).Subscribe(ChangePageSettings, Logger.Log));
    }

    public IBinderCollection<IPageObjectBinder> PageObjectBinders => _pageObjectBinders;
    public Page Page => _page;
    public ISlide Slide => _slide;
    public IEvent<IPageBinder, EventArgs> PageChanged => _pageChanged.Get();
    private void ChangePageSettings(PageSettings pageSettings)
    {
        // Settings changes are wrapped in a page-level process keyed by the current page, then
        // pushed through the pipeline rather than applied directly.
        var pageSettingsProcess = new ChangePageSettingsProcess(pageSettings);
        var changePage = new ChangePageProcess(_page.Key, pageSettingsProcess);
        _projectPipeline.Push(changePage);
    }

    private static void Clear(IShape shape)
    {
        // The style preset is set first, and the line, fill, rotation and effect are then cleared,
        // so the placeholder shows nothing of its own.
        shape.ShapeStyle = ShapeStyleIndex.ShapeStylePreset9;
        shape.LineFormat.SetNone();
        shape.FillFormat.FillBrush = Brushes.None;
        shape.Rotation = 0.0f;
        shape.Effect = Effect.None;
    }

    private static IShape CreateShapeForPageObject(ISlide slide, PageObjectKey pageObjectKey)
    {
        if (slide == null) throw new ArgumentNullException(nameof(slide));
        // A shape already tagged with this key is reused, so repeated creation for the same key
        // does not add a second shape.
        Maybe<IShape> maybeShape = IEnumerableExtensions.MaybeFirst(Enumerable.OfType<IShape>(slide.Shapes), x => KeyForShape(x) == pageObjectKey);
        if (maybeShape.HasValue) return maybeShape.Value;
        var rectangle = new Rectangle();
        // New placeholders are hidden 1 by 1 rectangles at the slide origin, tagged with the
        // serialized key so KeyForShape can find them later.
        IShape shape = slide.Shapes.AddShape(rectangle, 0.0f, 0.0f, 1f, 1f);
        shape.Visible = false;
        Clear(shape);
        shape.Tags.Add("GRUNT-PAGEOBJECT", pageObjectKey.ToSerializedString());
        return shape;
    }

    public record HandleTaskResult(ImmutableDictionary<PageObjectKey, PageObjectBinderHandleResult> PageObjectResults);

    private Task<PageObjectBinderHandleResult> HandlePageObjectResult(IPageObject pageObject, Dratanor.Elements.Results.RenderResult renderResult, IPageObjectBinder binder)
    {
        try
        {
            // An exception thrown before a task exists is logged and turned into null, which
            // RenderPage removes with ExceptNulls.
            return binder.HandleBegin(pageObject, renderResult);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return null;
        }
    }

    private static PageObjectKey? KeyForShape(IShape shape)
    {
        var serialized = shape.Tags.GetValueByName("GRUNT-PAGEOBJECT");
        // Shapes without the tag, or with an empty value, map to no key.
        if (string.IsNullOrEmpty(serialized)) return null;
        return PageObjectKey.FromSerializedString(serialized);
    }

    private void OnPageObjectCreatedFromGrunt(PageObjectKey pageObjectKey)
    {
        // Guards against re-entry for the same key while its shape and binder are being built.
        if (_pageObjectsInCreation.Contains(pageObjectKey)) return;
        _pageObjectsInCreation.Add(pageObjectKey);
        try
        {
            // The slide's shape list is synchronized first so the search for an existing tagged
            // shape sees current shapes.
            _slide.SynchronizeShapes();
            IShape shapeForPageObject = CreateShapeForPageObject(_slide, pageObjectKey);
            PageObjectBinder objectBinderRuntime = _pageObjectBinderFactory.CreatePageObjectBinderRuntime(pageObjectKey, _page.Key, shapeForPageObject, _projectPipeline, _presentationWriteBuffer);
            Track(objectBinderRuntime);
        }
        finally
        {
            // The key is released even when shape or binder creation throws.
            _pageObjectsInCreation.Remove(pageObjectKey);
        }
    }

    private IObservable<PageSettings> PageSettingsChanged(ISlide slide)
    {
        // StartWith(_slide) seeds the stream so the current layout's theme is watched at once;
        // each layout change switches to the new master's ThemeChanged and emits the slide
        // immediately. Skip(1) drops that first seeded emission, so subscribing does not push
        // settings.
        IObservable<ISlide> layoutOrThemeChanged = Observable.Skip(Observable.Switch(Observable.Select(Observable.StartWith(Observable.Select(EventObservable.From(slide.CustomLayoutChanged), SlideOnCustomLayoutChanged), _slide), x => Observable.StartWith(Observable.Select(EventObservable.From(x.CustomLayout.SlideMaster.ThemeChanged), _ => x), x))), 1);
        IObservable<ISlide> backgroundChanged = Observable.Select(EventObservable.From(slide.BackgroundChanged), SlideOnBackgroundChanged);
        // Consecutive equal settings are suppressed, so a theme or background event that leaves
        // the computed settings unchanged pushes no process.
        return Observable.DistinctUntilChanged(Observable.Select(Observable.Merge(layoutOrThemeChanged, backgroundChanged), CreatePageSettings));
    }

    private void OnPageObjectDeletedFromGrunt(IPageObjectBinder pageObjectBinder)
    {
        // The binder is untracked before its shape is removed, so SlideOnShapeRemoved finds no
        // binder for that shape and pushes no RemovePageObjectProcess.
        Untrack(pageObjectBinder);
        _slide.Shapes.Remove(pageObjectBinder.Shape);
    }

    private Task<HandleTaskResult> RenderPage(PageResult pageResult)
    {
        // Only child render results whose element is a PageObjectElement carry a key; the rest are
        // dropped.
        var keyedResults = pageResult.RenderResult.ChildResults
            .Select(x => new { Key = (x.Element as PageObjectElement)?.PageObjectKey, Result = x })
            .Where(x => x.Key.HasValue);
        // Both joins are inner joins: an object is rendered only when it has both a keyed render
        // result and a tracked binder with the same key.
        var matches = pageResult.Objects
            .Join(keyedResults, p => p.PageObject.Key, r => r.Key.Value, (p, r) => (PageObject: p.PageObject, Result: r.Result))
            .Join(_pageObjectBinders, x => x.PageObject.Key, b => b.PageObjectKey, (a, b) => (PageObject: a.PageObject, Result: a.Result, Binder: b));
        var renderTasks = matches
            .Select(x => HandlePageObjectResult(x.PageObject, x.Result, x.Binder))
            .ExceptNulls()
            .Select(x => x.ContinueWith(a => (a.Result.PageObject.Key, a.Result)))
            .ToImmutableArray();
        // The continuation runs whether the tasks succeeded or not, so one failing object does not
        // lose the others' results.
        return Task.WhenAll(renderTasks).ContinueWith(__ => CreateHandleTaskResult(renderTasks));
    }

    private void SetPage(Page page)
    {
        Page prevPage = _page;
        _page = page;
        // PageChanged is raised only when the page key changes, not when the same page's data
        // changes.
        if (prevPage.Key != page.Key) _pageChanged.Raise(this, EventArgs.Empty);
    }

    private void SlideOnShapeInserted(ShapeEventArgs obj)
    {
        var shape = obj.Shape as IShape;
        if (shape == null) return;
        // Shapes already bound, untagged shapes and shapes whose key is being created are ignored.
        if (Enumerable.Any(_pageObjectBinders, x => x.Shape == shape)) return;
        PageObjectKey? key = KeyForShape(shape);
        if (!key.HasValue || _pageObjectsInCreation.Contains(key.Value)) return;
        PageObjectKey? pageObjectKey = null;
        try
        {
            PageObjectBinder pageObjectBinder;
            // The pipeline is suspended while the shape is read and its binder built; disposing
            // the suspension also covers the early return when no info can be made.
            using (_projectPipeline.Suspend())
            {
                PageObjectInfo pageObjectInfo = _shapePageObjectInfoFactory.Create(shape);
                if (pageObjectInfo == null)
                    return;
                pageObjectBinder = _pageObjectBinderFactory.CreatePageObjectBinder(pageObjectInfo, _page.Key, _projectPipeline, _presentationWriteBuffer);
                pageObjectKey = pageObjectBinder.PageObjectKey;
                _pageObjectsInCreation.Add(pageObjectKey.Value);
            }
            Track(pageObjectBinder);
        }
        finally
        {
            if (pageObjectKey.HasValue) _pageObjectsInCreation.Remove(pageObjectKey.Value);
        }
    }

    private void SlideOnShapeRemoved(ShapeEventArgs args)
    {
        // SingleOrDefault throws if two binders share the shape; a shape with no binder is
        // ignored.
        IPageObjectBinder pageObjectBinder = Enumerable.SingleOrDefault(Enumerable.Where(_pageObjectBinders, x => x.Shape == args.Shape));
        if (pageObjectBinder == null) return;
        var pageObjectKey = pageObjectBinder.PageObjectKey;
        // Only a removal process is pushed; the binder itself goes away when a later HandleBegin
        // no longer lists its key.
        _projectPipeline.Push(new RemovePageObjectProcess(pageObjectKey));
    }

    private void Track(IPageObjectBinder binder)
    {
        _pageObjectBinders.Add(binder);
    }

    private void Untrack(IPageObjectBinder binder)
    {
        binder.Dispose();
        _pageObjectBinders.Remove(binder);
    }

    public void Dispose()
    {
        _subscriptions.Dispose();
        // Subscriptions are disposed first so no slide event reaches binders that are being
        // disposed.
        foreach (IPageObjectBinder pageObjectBinder in _pageObjectBinders) pageObjectBinder.Dispose();
    }

    public Task<HandleTaskResult> HandleBegin(PageResult pageResult, GatedProjectPipelineSource source)
    {
        // An unchanged result yields an empty result set, so HandleEnd then calls no binder.
        if (_lastPageResult.HasValue && pageResult.IsDataEqual(_lastPageResult.Value))
            return Task.FromResult(new HandleTaskResult(ImmutableDictionary<PageObjectKey, PageObjectBinderHandleResult>.Empty));
        // Example: binders {A, B} and result keys {B, C}: A is deleted, B is removed from the set,
        // leaving {C}, which is created.
        var pageObjectKeySet = new HashSet<PageObjectKey>(pageResult.Objects.Select(x => x.PageObject.Key));
        foreach (IPageObjectBinder array in Enumerable.ToArray(_pageObjectBinders))
        {
            PageObjectKey key = array.PageObjectKey;
            if (pageObjectKeySet.Contains(key))
                pageObjectKeySet.Remove(key);
            else
                OnPageObjectDeletedFromGrunt(array);
        }
        foreach (IPageObjectResult pageObjectResult in pageResult.Objects)
        {
            if (pageObjectKeySet.Contains(pageObjectResult.PageObject.Key))
                OnPageObjectCreatedFromGrunt(pageObjectResult.PageObject.Key);
        }
        // The slide is tagged only for Grunt-sourced results with at least one object, and only
        // when the page key differs from the last one written.
        if (pageResult.Objects.Length > 0 && pageResult.Page.Key != _taggedPageKey && source == GatedProjectPipelineSource.Grunt)
        {
            _presentationWriteBuffer.Write(() => _slide.Tags.Add("GRUNT-PAGE", pageResult.Page.Key.ToSerializedString()));
            _taggedPageKey = pageResult.Page.Key;
        }
        // Rendering starts before _lastPageResult and the page are updated, so PageChanged
        // handlers run after every binder has begun.
        Task<HandleTaskResult> task = RenderPage(pageResult);
        _lastPageResult = pageResult;
        SetPage(pageResult.Page);
        return task;
    }

    public void HandleEnd(HandleTaskResult result, GatedProjectPipelineSource source)
    {
        ImmutableDictionary<PageObjectKey, PageObjectBinderHandleResult> pageObjectResults = result.PageObjectResults;
        foreach (IPageObjectBinder pageObjectBinder in _pageObjectBinders)
        {
            // Binders missing from the results, such as those whose render failed or was skipped,
            // get no HandleEnd call.
            if (pageObjectResults.TryGetValue(pageObjectBinder.PageObjectKey, out PageObjectBinderHandleResult objectBinderHandleResult)) pageObjectBinder.HandleEnd(objectBinderHandleResult, source);
        }
    }

    internal static HandleTaskResult CreateHandleTaskResult(ImmutableArray<Task<(PageObjectKey, PageObjectBinderHandleResult)>> results)
    {
        // Faulted tasks are logged; only tasks that ran to completion become entries, and canceled
        // ones are dropped without logging.
        IEnumerable<Task<(PageObjectKey, PageObjectBinderHandleResult)>> faulted = results.Where(x => x.IsFaulted);
        IEnumerable<(PageObjectKey, PageObjectBinderHandleResult)> source = Enumerable.Select(results.Where(x => x.Status == TaskStatus.RanToCompletion), x => x.Result);
        foreach (Task<(PageObjectKey, PageObjectBinderHandleResult)> faultedTask in faulted)
            Logger.Log(faultedTask.Exception);
        // ToImmutableDictionary throws if two completed tasks report the same key.
        return new HandleTaskResult(ImmutableDictionary.ToImmutableDictionary(source, x => x.Item1, x => x.Item2));
    }
}
