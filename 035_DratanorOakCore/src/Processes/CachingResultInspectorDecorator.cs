/*
 * Wraps another IResultInspector and memoizes three lookups (page object results, plot
 * definitions, and syntax packages by plot definition key), while forwarding every other call
 * unchanged. Each cache is an immutable record that pairs the ProjectResult it was filled from
 * with a dictionary. Every cached lookup compares that result by reference with the pipeline's
 * LastResult and starts an empty cache when they differ, so entries never outlive the result they
 * were computed from. A lookup hands back the updated cache, and the calling method stores it in
 * its field. The Observe methods for the cached kinds re-run these lookups on the current result
 * and on every later pipeline emission.
 */
using Dratanor.Data.DataServices;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Processes;

public sealed class CachingResultInspectorDecorator : IResultInspector {
	/// <summary>
	/// The dictionary is immutable, so Add yields a new record that keeps the same ProjectResult;
	/// the old record stays valid for anyone still holding it.
	/// </summary>
	private sealed record ResultCache<TKey, TResult>(ProjectResult ProjectResult, ImmutableDictionary<TKey, TResult> Cache) where TKey : notnull {
		public static ResultCache<TKey, TResult> CreateEmpty(ProjectResult projectResult)
			=> new(projectResult, ImmutableDictionary<TKey, TResult>.Empty);
		public ResultCache<TKey, TResult> Add(TKey key, TResult result)
			=> this with { Cache = Cache.Add(key, result) };
	}

	private readonly IResultInspector _resultInspector;
	/// <summary>
	/// Shared by FindPackage(PageObjectKey) and both FindPageObjectResult overloads, so a lookup
	/// through any of them fills the cache for the others. Null results are stored too, so a
	/// missing key is not looked up again for the same project result.
	/// </summary>
	private ResultCache<PageObjectKey, IPageObjectResult?> _pageObjectResultCache;
	private ResultCache<PlotDefinitionKey, PlotDefinitionFindResult> _plotDefinitionCache;
	private ResultCache<PlotDefinitionKey, ISyntaxPackageResult?> _syntaxPackageResultCache;

	/// <summary>
	/// Each cache is tagged with the current LastResult, so the first lookup goes straight to the
	/// dictionary check instead of resetting.
	/// </summary>
	public CachingResultInspectorDecorator(IResultInspector resultInspector) {
		_resultInspector = resultInspector;
		_pageObjectResultCache = ResultCache<PageObjectKey, IPageObjectResult?>.CreateEmpty(_resultInspector.Pipeline.LastResult);
		_syntaxPackageResultCache = ResultCache<PlotDefinitionKey, ISyntaxPackageResult?>.CreateEmpty(_resultInspector.Pipeline.LastResult);
		_plotDefinitionCache = ResultCache<PlotDefinitionKey, PlotDefinitionFindResult>.CreateEmpty(_resultInspector.Pipeline.LastResult);
	}

	public IProjectPipeline Pipeline => _resultInspector.Pipeline;

	/// <summary>
	/// Returns the cache to keep along with the value. On a hit the cache comes back unchanged. On
	/// a miss, or after a reset, func runs once and its result is added.
	/// </summary>
	private (ResultCache<TKey, TResult>, TResult) GetFromCache<TKey, TResult>(ResultCache<TKey, TResult> cache, TKey key, Func<TKey, TResult> func) where TKey : notnull {
		// Reference comparison: a new ProjectResult instance discards the cache even if it equals
		// the old one. Example: K is cached under R1 and the pipeline moves to R2. The next call
		// builds an empty cache tagged R2, calls func(K) and stores the result under R2.
		if (!ReferenceEquals(cache.ProjectResult, _resultInspector.Pipeline.LastResult)) {
			// Cache invalidated.
			cache = ResultCache<TKey, TResult>.CreateEmpty(_resultInspector.Pipeline.LastResult);
		} else if (cache.Cache.TryGetValue(key, out var value)) {
			// Cache available
			return (cache, value);
		}
		// Update cache
		var result = func(key);
		// The key is known to be absent here, either because the lookup missed or because the
		// cache was just emptied, so Add never meets a duplicate.
		cache = cache.Add(key, result);
		return (cache, result);
	}

	/// <summary>
	/// StartWith makes subscribers get a value at once from the current result, then one per
	/// pipeline emission. The callers' lambdas ignore the passed result and rely on the cached
	/// lookups reading LastResult.
	/// </summary>
	private
#nullable disable
		IObservable<T?> ObservableFor<T>(Func<ProjectResult, T?> func) => Pipeline.StartWith(Pipeline.LastResult).Select(func);
#nullable restore
	public IModifierAuxiliary? FindAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey)
		=> _resultInspector.FindAuxiliary(modifierAuxiliaryKey);

	public IDataService? FindDataService(DataServiceKey dataServiceKey)
		=> _resultInspector.FindDataService(dataServiceKey);

	public DataServiceResult FindDataServiceResult(DataServiceKey dataServiceKey)
		=> _resultInspector.FindDataServiceResult(dataServiceKey);

	public IFilter? FindFilter(FilterKey filterKey)
		=> _resultInspector.FindFilter(filterKey);

	public ModifierCollection? FindModifierCollection(PageObjectKey pageObjectKey)
		=> _resultInspector.FindModifierCollection(pageObjectKey);

	public IModifier? FindModifier(ModifierKey modifierKey)
		=> _resultInspector.FindModifier(modifierKey);

	/// <summary>
	/// Goes through the page object result cache rather than a package cache. It yields a package
	/// only when the cached result implements IModifiablePageObjectResult, and null otherwise.
	/// </summary>
	public ISyntaxPackageResult? FindPackage(PageObjectKey pageObjectKey) {
		var (cache, result) = GetFromCache(_pageObjectResultCache, pageObjectKey, _resultInspector.FindPageObjectResult);
		_pageObjectResultCache = cache;
		return (result as IModifiablePageObjectResult)?.Package;
	}

	/// <summary>
	/// Uses its own cache keyed by plot definition key, separate from the package lookup by page
	/// object key above.
	/// </summary>
	public ISyntaxPackageResult? FindPackage(PlotDefinitionKey plotDefinitionKey) {
		var (cache, result) = GetFromCache(_syntaxPackageResultCache, plotDefinitionKey, _resultInspector.FindPackage);
		_syntaxPackageResultCache = cache;
		return result;
	}

	public IPageObjectResult? FindPageObjectResult(PageObjectKey pageObjectKey) {
		var (cache, result) = GetFromCache(_pageObjectResultCache, pageObjectKey, _resultInspector.FindPageObjectResult);
		_pageObjectResultCache = cache;
		return result;
	}

	/// <summary>
	/// The cast happens after caching, so a type mismatch returns null while the untyped entry
	/// stays cached for other callers.
	/// </summary>
	public T? FindPageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult {
		var (cache, result) = GetFromCache(_pageObjectResultCache, pageObjectKey, _resultInspector.FindPageObjectResult);
		_pageObjectResultCache = cache;
		return result as T;
	}

	public IEnumerable<T> FindPageObjectResults<T>() where T : class, IPageObjectResult
		=> _resultInspector.FindPageObjectResults<T>();

	public Page? FindPage(PageKey pageKey)
		=> _resultInspector.FindPage(pageKey);

	public Page? FindPage(PageObjectKey key)
		=> _resultInspector.FindPage(key);

	public PageResult FindPageResult(PageKey pageKey)
		=> _resultInspector.FindPageResult(pageKey);

	public PlotDefinitionFindResult FindPlotDefinition(PlotDefinitionKey plotDefinitionKey) {
		var (cache, result) = GetFromCache(_plotDefinitionCache, plotDefinitionKey, _resultInspector.FindPlotDefinition);
		_plotDefinitionCache = cache;
		return result;
	}

	public IPlotDefinitionReferenceResult FindPlotDefinitionReferenceResult(PlotDefinitionKey plotDefinitionKey)
		=> _resultInspector.FindPlotDefinitionReferenceResult(plotDefinitionKey);

	public RenderResult? FindRenderResult(PageObjectKey pageObjectKey)
		=> _resultInspector.FindRenderResult(pageObjectKey);

	public Tag? FindTag(TagKey tagKey)
		=> _resultInspector.FindTag(tagKey);

	public RenderResult? FindUnwindedRenderResult<TElement>(PageObjectKey pageObjectKey) where TElement : Element
		=> _resultInspector.FindUnwindedRenderResult<TElement>(pageObjectKey);

	public ValueAxisFindResult FindValueAxisSettings(ValueAxisKey valueAxisKey)
		=> _resultInspector.FindValueAxisSettings(valueAxisKey);

	public IEnumerable<PlotVectorArrangeData> FindVectorArrangeDataForPlot(PlotDefinitionKey plotDefinitionKey)
		=> _resultInspector.FindVectorArrangeDataForPlot(plotDefinitionKey);

	public Project GetProject()
		=> _resultInspector.GetProject();

	public ResourceCollection GetResources()
		=> _resultInspector.GetResources();

	public IObservable<IFilter?> ObserveFilter(FilterKey filterKey)
		=> _resultInspector.ObserveFilter(filterKey);

	public IObservable<ModifierCollection?> ObserveModifierCollection(PageObjectKey pageObjectKey)
		=> _resultInspector.ObserveModifierCollection(pageObjectKey);

	public IObservable<IModifier?> ObserveModifier(ModifierKey modifierKey)
		=> _resultInspector.ObserveModifier(modifierKey);

	public IObservable<T?> ObserveModifier<T>(ModifierKey modifierKey) where T : class, IModifier
		=> _resultInspector.ObserveModifier<T>(modifierKey);

	public
#nullable disable
		IObservable<ISyntaxPackageResult> ObservePackage(PageObjectKey pageObjectKey)
		=> ObservableFor(x => FindPackage(pageObjectKey));

	public
		IObservable<IPageObjectResult> ObservePageObjectResult(PageObjectKey pageObjectKey)
		=> ObservableFor(x => FindPageObjectResult(pageObjectKey));

	public IObservable<T?> ObservePageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult
		=> ObservableFor(x => FindPageObjectResult<T>(pageObjectKey));

	public IObservable<Page?> ObservePage(PageObjectKey pageObjectKey)
		=> _resultInspector.ObservePage(pageObjectKey);

	public IObservable<IPlotDefinition> ObservePlotDefinition(PlotDefinitionKey plotDefinitionKey)
		=> ObservableFor(x => FindPlotDefinition(plotDefinitionKey)?.PlotDefinition);

	public IObservable<RenderResult?> ObserveRenderResult(PageObjectKey pageObjectKey)
		=> _resultInspector.ObserveRenderResult(pageObjectKey);
#nullable restore
}
