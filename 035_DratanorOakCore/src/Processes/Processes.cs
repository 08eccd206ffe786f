/*
 * Holds the computed result of an agenda table-of-contents page object, and provides a result
 * inspector that memoizes key-based lookups over project results. CachingResultInspector wraps the
 * given IResultInspection in the nested CachedInspection, hands that wrapper and the pipeline to a
 * ResultInspector, and forwards most queries to it. A pipeline subscription empties the cache on
 * each emission, so cached values live only between two pipeline results. Three observe methods
 * are built here from the pipeline and this class's own Find methods, so they also read through
 * the cache.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Immutable bundle of everything produced for one AgendaTableOfContentObject: its page settings,
/// modifiers, agenda structure, syntax package and warnings. The interface views (PageObject,
/// ModifiablePageObject, Position) are all read from Source, so they cannot differ from it.
/// </summary>
public sealed class AgendaTableOfContentObjectResult(
    AgendaTableOfContentObject source,
    PageSettings pageSettings,
    ModifierCollection modifiers,
    IAgendaStructureResult structureResult,
    ISyntaxPackageResult package,
    ImmutableList<IPageObjectNotification> warnings
) : IPageObjectResult, IModifiablePageObjectResult, IRenderablePageObjectResult
{
    public IModifiablePageObject ModifiablePageObject => Source;
    public ModifierCollection Modifiers { get; } = modifiers;
    public ISyntaxPackageResult Package { get; } = package;
    public IPageObject PageObject => Source;
    public PageSettings PageSettings { get; } = pageSettings;
    public IPositionDefinition Position => Source.Position;
    public AgendaTableOfContentObject Source { get; } = source;
    public IAgendaStructureResult StructureResult { get; } = structureResult;
    public ImmutableList<IPageObjectNotification> Warnings { get; } = warnings;

    /// <summary>
    /// Both branches require other to be this very instance, so the result is true only for
    /// identity. Two results built separately from identical inputs compare unequal, and a null or
    /// differently typed other gives false.
    /// </summary>
    public bool IsDataEqual(IPageObjectResult other) =>
        ReferenceEquals(this, other) || other is AgendaTableOfContentObjectResult && ReferenceEquals(this, other);
}

/// <summary>
/// One cache serves every query made through this instance, whichever Find or Observe method
/// triggered it.
/// </summary>
public sealed class CachingResultInspector : IResultInspector, IDisposable
{
    /// <summary>
    /// The inner ResultInspector queries _cacheInspection. The Inspection property returns
    /// _inspection, the unwrapped original, so calls made on it neither use nor fill the cache.
    /// </summary>
    private readonly CachedInspection _cacheInspection;
    private readonly IResultInspection _inspection;
    private readonly IResultInspector _resultInspector;
    private readonly IDisposable _subscription;

    public CachingResultInspector(IProjectPipeline pipeline, IResultInspection inspection)
    {
        _cacheInspection = new CachedInspection(inspection);
        // Every value the pipeline emits clears the cache, because CacheKey does not include the
        // ProjectResult. Without this, lookups would keep returning values computed from an
        // earlier result. The emitted value itself is ignored.
        _subscription = pipeline.Subscribe(_ => ClearCache());
        // The inner inspector is given the caching wrapper, not the raw inspection, so its Find
        // calls go through GetCached.
        _resultInspector = new ResultInspector(pipeline, _cacheInspection);
        _inspection = inspection;
    }

    public IResultInspection Inspection => _inspection;

    /// <summary>
    /// Comes from the inner inspector, which was built with the constructor's pipeline.
    /// </summary>
    public IProjectPipeline Pipeline => _resultInspector.Pipeline;

    private void ClearCache() => _cacheInspection.ClearCache();

    /// <summary>
    /// Maps each pipeline emission through func. The callers below ignore the emitted ProjectResult
    /// and call this class's Find methods instead, so the first emission after a clear recomputes
    /// the value and fills the cache again.
    /// </summary>
    private IObservable<T> ObservableFor<T>(Func<ProjectResult, T> func) => Pipeline.Select(func);

    /// <summary>
    /// Only the clearing subscription is released. After disposal the cache is no longer emptied on
    /// new pipeline results, so later lookups can return entries from an older result.
    /// </summary>
    public void Dispose() => _subscription.Dispose();

    public IModifierAuxiliary? FindAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey) =>
        _resultInspector.FindAuxiliary(modifierAuxiliaryKey);

    public IAuxiliaryShape? FindAuxiliaryShape(AuxiliaryShapeKey auxiliaryShapeKey) =>
        _resultInspector.FindAuxiliaryShape(auxiliaryShapeKey);

    public IDataService? FindDataService(DataServiceKey dataServiceKey) =>
        _resultInspector.FindDataService(dataServiceKey);

    public DataServiceResult? FindDataServiceResult(DataServiceKey dataServiceKey) =>
        _resultInspector.FindDataServiceResult(dataServiceKey);

    public IFilter? FindFilter(FilterKey filterKey) => _resultInspector.FindFilter(filterKey);

    public ModifierCollection? FindModifierCollection(PageObjectKey pageObjectKey) =>
        _resultInspector.FindModifierCollection(pageObjectKey);

    public IModifier? FindModifier(ModifierKey modifierKey) => _resultInspector.FindModifier(modifierKey);

    public ISyntaxPackageResult? FindPackage(PageObjectKey pageObjectKey) =>
        _resultInspector.FindPackage(pageObjectKey);

    public ISyntaxPackageResult? FindPackage(PlotDefinitionKey plotDefinitionKey) =>
        _resultInspector.FindPackage(plotDefinitionKey);

    public IPageObjectResult? FindPageObjectResult(PageObjectKey pageObjectKey) =>
        _resultInspector.FindPageObjectResult(pageObjectKey);

    public T? FindPageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult =>
        _resultInspector.FindPageObjectResult<T>(pageObjectKey);

    public IEnumerable<T> FindPageObjectResults<T>() where T : class, IPageObjectResult =>
        _resultInspector.FindPageObjectResults<T>();

    public Page? FindPage(PageKey pageKey) => _resultInspector.FindPage(pageKey);

    public Page? FindPage(PageObjectKey key) => _resultInspector.FindPage(key);

    public PageResult? FindPageResult(PageKey pageKey) => _resultInspector.FindPageResult(pageKey);

    public IEnumerable<PageResult> FindPageResults() => _resultInspector.FindPageResults();

    public PlotDefinitionFindResult? FindPlotDefinition(PlotDefinitionKey plotDefinitionKey) =>
        _resultInspector.FindPlotDefinition(plotDefinitionKey);

    public IPlotReferencePageObjectResult? FindPlotReferencePageObjectResult(PlotDefinitionKey plotDefinitionKey) =>
        _resultInspector.FindPlotReferencePageObjectResult(plotDefinitionKey);

    public RenderResult? FindRenderResult(PageObjectKey pageObjectKey) => _resultInspector.FindRenderResult(pageObjectKey);

    public Tag? FindTag(TagKey tagKey) => _resultInspector.FindTag(tagKey);

    public RenderResult FindUnwindedRenderResult<TElement>(PageObjectKey pageObjectKey) where TElement : Element =>
        _resultInspector.FindUnwindedRenderResult<TElement>(pageObjectKey);

    public ValueAxisFindResult FindValueAxisSettings(ValueAxisKey valueAxisKey) =>
        _resultInspector.FindValueAxisSettings(valueAxisKey);

    public IEnumerable<PlotVectorArrangePackage> FindVectorArrangeDataForPlot(PlotDefinitionKey plotDefinitionKey) =>
        _resultInspector.FindVectorArrangeDataForPlot(plotDefinitionKey);

    public Project GetProject() => _resultInspector.GetProject();

    public ResourceCollection GetResources() => _resultInspector.GetResources();

    public IObservable<IModifierAuxiliary> ObserveAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey) =>
        _resultInspector.ObserveAuxiliary(modifierAuxiliaryKey);

    public IObservable<IDataService?> ObserveDataService(DataServiceKey dataServiceKey) =>
        _resultInspector.ObserveDataService(dataServiceKey);

    public IObservable<IFilter?> ObserveFilter(FilterKey filterKey) => _resultInspector.ObserveFilter(filterKey);

    public IObservable<ModifierCollection> ObserveModifierCollection(PageObjectKey pageObjectKey) =>
        _resultInspector.ObserveModifierCollection(pageObjectKey);

    public IObservable<IModifier?> ObserveModifier(ModifierKey modifierKey) =>
        _resultInspector.ObserveModifier(modifierKey);

    public IObservable<T?> ObserveModifier<T>(ModifierKey modifierKey) where T : class, IModifier =>
        _resultInspector.ObserveModifier<T>(modifierKey);

    /// <summary>
    /// Built locally from ObservableFor rather than forwarded to the inner inspector, as are
    /// ObservePageObjectResult and ObservePlotDefinition below.
    /// </summary>
    public IObservable<ISyntaxPackageResult?> ObservePackage(PageObjectKey pageObjectKey) =>
        ObservableFor(_ => FindPackage(pageObjectKey));

    public IObservable<IPageObjectResult?> ObservePageObjectResult(PageObjectKey pageObjectKey) =>
        ObservableFor(_ => FindPageObjectResult(pageObjectKey));

    public IObservable<T?> ObservePageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult =>
        ObservableFor(_ => FindPageObjectResult<T>(pageObjectKey));

    public IObservable<Page?> ObservePage(PageKey pageKey) => _resultInspector.ObservePage(pageKey);

    public IObservable<Page?> ObservePage(PageObjectKey pageObjectKey) => _resultInspector.ObservePage(pageObjectKey);

    public IObservable<PageResult?> ObservePageResult(PageKey pageKey) => _resultInspector.ObservePageResult(pageKey);

    public IObservable<FunctionalList<PageResult>> ObservePageResults() => _resultInspector.ObservePageResults();

    /// <summary>
    /// The null-conditional access emits null when FindPlotDefinition finds nothing. Otherwise it
    /// emits only the PlotDefinition part of the find result.
    /// </summary>
    public IObservable<IPlotDefinition?> ObservePlotDefinition(PlotDefinitionKey plotDefinitionKey) =>
        ObservableFor(_ => FindPlotDefinition(plotDefinitionKey)?.PlotDefinition);

    public IObservable<RenderResult?> ObserveRenderResult(PageObjectKey pageObjectKey) =>
        _resultInspector.ObserveRenderResult(pageObjectKey);

    /// <summary>
    /// Record equality compares both the lookup key and the requested result type. For example, the
    /// same PageObjectKey used by FindPage and by FindPackage occupies two entries, (key, Page) and
    /// (key, ISyntaxPackageResult). The ProjectResult is not part of the key.
    /// </summary>
    private record CacheKey(object key, Type ResultType)
    {
        /// <summary>
        /// TKey only fixes the argument type. The key is boxed into object, and the null-forgiving
        /// operator means a null key is stored as it is.
        /// </summary>
        public static CacheKey Create<TKey, TResult>(TKey key) => new(key!, typeof(TResult));
    }

    private class CachedInspection(IResultInspection inspection) : IResultInspection
    {
        private readonly IResultInspection _inspection = inspection;
        /// <summary>
        /// Values are typed object? so results of every type share one dictionary. Null results are
        /// stored as well.
        /// </summary>
        private readonly Dictionary<CacheKey, object?> _cache = new();

        /// <summary>
        /// Keyed on typeof(T), so FindModifier&lt;T&gt; calls with different T keep separate
        /// entries for the same modifierKey.
        /// </summary>
        T? IResultInspection.FindModifier<T>(ProjectResult projectResult, ModifierKey modifierKey) where T : class =>
            GetCached<ModifierKey, T>(projectResult, modifierKey, _inspection.FindModifier<T>);

        /// <summary>
        /// Some queries are passed straight through and recomputed on every call: this bulk query,
        /// FindFirstDataOfType, FindPageResults, FindUnwindedRenderResult, GetProject and
        /// GetResources.
        /// </summary>
        IEnumerable<T> IResultInspection.FindPageObjectResults<T>(ProjectResult projectResult) =>
            _inspection.FindPageObjectResults<T>(projectResult);

        T? IResultInspection.FindPageObjectResult<T>(ProjectResult projectResult, PageObjectKey pageObjectKey) where T : class =>
            GetCached<PageObjectKey, T>(projectResult, pageObjectKey, _inspection.FindPageObjectResult<T>);

        /// <summary>
        /// Cache-aside lookup. projectResult is handed to getter only on a miss and plays no part
        /// in the key. A hit therefore returns whatever was computed for the ProjectResult that was
        /// current at the time of the miss.
        /// </summary>
        private TResult? GetCached<TKey, TResult>(ProjectResult projectResult, TKey key, Func<ProjectResult, TKey, TResult?> getter)
        {
            var cacheKey = CacheKey.Create<TKey, TResult>(key);

            // A stored null counts as a hit, so a lookup that found nothing is not retried until
            // ClearCache runs.
            if (_cache.TryGetValue(cacheKey, out var found))
            {
                // The cast matches because the key carries typeof(TResult), and each value is
                // stored under a key built with that same TResult.
                return (TResult?)found;
            }

            var result = getter(projectResult, key);
            // Add is used rather than indexer assignment. An existing entry for cacheKey at this
            // point would throw instead of being overwritten.
            _cache.Add(cacheKey, result);

            return result;
        }

        /// <summary>
        /// Called from the pipeline subscription. It is the only place entries are removed, and the
        /// dictionary has no size limit of its own.
        /// </summary>
        public void ClearCache() => _cache.Clear();

        public IModifierAuxiliary? FindAuxiliary(ProjectResult projectResult, ModifierAuxiliaryKey modifierAuxiliaryKey) =>
            GetCached<ModifierAuxiliaryKey, IModifierAuxiliary>(projectResult, modifierAuxiliaryKey, _inspection.FindAuxiliary);

        public IAuxiliaryShape? FindAuxiliaryShape(ProjectResult projectResult, AuxiliaryShapeKey auxiliaryShapeKey) =>
            GetCached<AuxiliaryShapeKey, IAuxiliaryShape>(projectResult, auxiliaryShapeKey, _inspection.FindAuxiliaryShape);

        public IDataService? FindDataService(ProjectResult projectResult, DataServiceKey dataServiceKey) =>
            GetCached<DataServiceKey, IDataService>(projectResult, dataServiceKey, _inspection.FindDataService);

        public DataServiceResult? FindDataServiceResult(ProjectResult projectResult, DataServiceKey dataServiceKey) =>
            GetCached<DataServiceKey, DataServiceResult>(projectResult, dataServiceKey, _inspection.FindDataServiceResult);

        public IFilter? FindFilter(ProjectResult projectResult, FilterKey filterKey) =>
            GetCached<FilterKey, IFilter>(projectResult, filterKey, _inspection.FindFilter);

        public T? FindFirstDataOfType<T>(ProjectResult projectResult, PageObjectKey pageObjectKey) where T : class
            => _inspection.FindFirstDataOfType<T>(projectResult, pageObjectKey);

        public ModifierCollection? FindModifierCollection(ProjectResult projectResult, PageObjectKey pageObjectKey) =>
            GetCached<PageObjectKey, ModifierCollection>(projectResult, pageObjectKey, _inspection.FindModifierCollection);

        public IModifier? FindModifier(ProjectResult projectResult, ModifierKey modifierKey) =>
            GetCached<ModifierKey, IModifier>(projectResult, modifierKey, _inspection.FindModifier);

        public ISyntaxPackageResult? FindPackage(ProjectResult projectResult, PageObjectKey pageObjectKey) =>
            GetCached<PageObjectKey, ISyntaxPackageResult>(projectResult, pageObjectKey, _inspection.FindPackage);

        public ISyntaxPackageResult? FindPackage(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey) =>
            GetCached<PlotDefinitionKey, ISyntaxPackageResult>(projectResult, plotDefinitionKey, _inspection.FindPackage);

        public IPageObjectResult? FindPageObjectResult(ProjectResult projectResult, PageObjectKey pageObjectKey) =>
            GetCached<PageObjectKey, IPageObjectResult>(projectResult, pageObjectKey, _inspection.FindPageObjectResult);

        public Page? FindPage(ProjectResult projectResult, PageKey pageKey) =>
            GetCached<PageKey, Page>(projectResult, pageKey, _inspection.FindPage);

        public Page? FindPage(ProjectResult projectResult, PageObjectKey pageObjectKey) =>
            GetCached<PageObjectKey, Page>(projectResult, pageObjectKey, _inspection.FindPage);

        public PageResult? FindPageResult(ProjectResult projectResult, PageKey pageKey) =>
            GetCached<PageKey, PageResult>(projectResult, pageKey, _inspection.FindPageResult);

        public FunctionalList<PageResult> FindPageResults(ProjectResult projectResult) =>
            _inspection.FindPageResults(projectResult);

        public PlotDefinitionFindResult? FindPlotDefinition(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey) =>
            GetCached<PlotDefinitionKey, PlotDefinitionFindResult>(projectResult, plotDefinitionKey, _inspection.FindPlotDefinition);

        public IPlotReferencePageObjectResult? FindPlotReferencePageObjectResult(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey) =>
            GetCached<PlotDefinitionKey, IPlotReferencePageObjectResult>(projectResult, plotDefinitionKey, _inspection.FindPlotReferencePageObjectResult);

        public RenderResult? FindRenderResult(ProjectResult projectResult, PageObjectKey pageObjectKey) =>
            GetCached<PageObjectKey, RenderResult>(projectResult, pageObjectKey, _inspection.FindRenderResult);

        public Tag? FindTag(ProjectResult projectResult, TagKey tagKey) =>
            GetCached<TagKey, Tag>(projectResult, tagKey, _inspection.FindTag);

        public RenderResult FindUnwindedRenderResult<TElement>(ProjectResult projectResult, PageObjectKey pageObjectKey) where TElement : Element =>
            _inspection.FindUnwindedRenderResult<TElement>(projectResult, pageObjectKey);

        public ValueAxisFindResult FindValueAxisSettings(ProjectResult projectResult, ValueAxisKey valueAxisKey) =>
            GetCached<ValueAxisKey, ValueAxisFindResult>(projectResult, valueAxisKey, _inspection.FindValueAxisSettings);

        /// <summary>
        /// The enumerable object is cached as the inner inspection returned it, and its items are
        /// not copied. A lazily evaluated sequence would be evaluated again on each enumeration.
        /// </summary>
        public IEnumerable<PlotVectorArrangePackage> FindVectorArrangeDataForPlot(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey) =>
            GetCached<PlotDefinitionKey, IEnumerable<PlotVectorArrangePackage>>(projectResult, plotDefinitionKey, _inspection.FindVectorArrangeDataForPlot);

        public Project GetProject(ProjectResult projectResult) => _inspection.GetProject(projectResult);

        public ResourceCollection GetResources(ProjectResult projectResult) =>
            _inspection.GetResources(projectResult);
    }
}
