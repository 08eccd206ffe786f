/*
 * Loads template pointers from a set of template sources and hands them out as observable streams
 * for a given filter. LoadTemplates emits again whenever Refresh is called or SetSources publishes
 * a different source set. Each emission returns a replayable async stream taken from a per-filter
 * cache whose entries live for two minutes. LoadSources groups sources by resolver, merges what
 * the resolvers return, reports errors through the state subject and drops the failed cache entry.
 * A lock guards the cache, which is reached from the Rx pipeline, the error callback and the
 * public methods.
 */
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates
{
	public interface ITemplateLoader
	{
		IObservable<IAsyncEnumerable<ITemplatePointer>> LoadTemplates(TemplateFilter filter);
		IObservable<TemplateLoaderState> LoadingState { get; }
		void Refresh();
		void SetSources(IEnumerable<ITemplateSource> sources);
	}

	public sealed class TemplateLoader : ITemplateLoader, IDisposable
	{
		private static readonly TimeSpan s_categoryCacheLifetime = TimeSpan.FromMinutes(2);

		/// <summary>
		/// Starts with a value so every LoadTemplates subscriber gets an emission at once, and each
		/// later OnNext starts a new pass over the current sources.
		/// </summary>
		private readonly BehaviorSubject<Unit> _forceRefresh = new(Unit.Default);
		/// <summary>
		/// Starts empty, so loads run with no sources until SetSources publishes a set.
		/// </summary>
		private readonly BehaviorSubject<Container> _sources = new(Container.Empty);
		private readonly BehaviorSubject<TemplateLoaderState> _state;
		private readonly ITemplatePointerResolverContainer _templatePointerResolverContainer;
		private readonly ITemplateSourceMerger _templateSourceMerger;
		private readonly Dictionary<TemplateFilterCacheKey, CachedTemplateStream> _categoryCache = [];

		private readonly Lock _categoryCacheGate = new();

		/// <summary>
		/// Sorted key of the last published source set, which SetSources compares against to skip
		/// identical sets.
		/// </summary>
		private ImmutableArray<TemplateSourceCacheKey> _sourceCacheKey = [];

		public TemplateLoader(ITemplatePointerResolverContainer templatePointerResolverContainer, ITemplateSourceMerger templateSourceMerger)
		{
			_templatePointerResolverContainer = templatePointerResolverContainer;
			_templateSourceMerger = templateSourceMerger;
			_state = new BehaviorSubject<TemplateLoaderState>(TemplateLoaderState.Empty);
		}

		public IObservable<TemplateLoaderState> LoadingState => _state;

		private async IAsyncEnumerable<ITemplatePointer> LoadSources(Container container, TemplateFilter filter, Action onLoadError)
		{
			// Runs when enumeration starts, not when the iterator is created, because async
			// iterators are lazy.
			_state.OnNext(TemplateLoaderState.Empty);

			// Sources without a resolver are skipped, and sources sharing a resolver are grouped
			// so each resolver gets one GetTemplates call with all of its sources.
			var resolved =
				from source in container.Sources
				let resolver = _templatePointerResolverContainer.GetResolver(source)
				where resolver is not null
				group source by resolver;

			var templatePointers = resolved.Select(x => x.Key.GetTemplates(x.ToFunctionalList(), filter));

			var task = _templateSourceMerger.MergeCore(templatePointers.ToArray(), filter, onError: e =>
			{
				// Every item in Item1 is mapped to the same Item2 error value.
				var errors = e.Item1.ToImmutableDictionary(x => x, _ => e.Item2);
				if (errors is not null)
				{
					_state.OnNext(new TemplateLoaderState(0, 0, errors));
				}

				// In GetCachedTemplates this removes the failed stream from the cache, so the next
				// request for the filter loads again.
				onLoadError();
			});

			await foreach (var templatePointer in task.TemmplatePointers)
			{
				yield return templatePointer;
			}
		}

		public IObservable<IAsyncEnumerable<ITemplatePointer>> LoadTemplates(TemplateFilter filter)
		{
			// Each refresh resubscribes to _sources, and Switch drops the previous inner
			// subscription. Because _sources replays its current container, Refresh re-emits even
			// when the sources are unchanged. DistinctUntilChanged relies on Container's sequence
			// equality.
			return _forceRefresh.Select(_ => _sources.DistinctUntilChanged()).Switch().Select(x => GetCachedTemplates(x, filter));
		}

		public void Dispose()
		{
			ClearCategoryCache();

			_forceRefresh.Dispose();
			_sources.Dispose();
			_state.Dispose();
		}

		public void Refresh()
		{
			// The cache is cleared first so the emission builds a fresh stream instead of
			// returning the cached one.
			ClearCategoryCache();

			_forceRefresh.OnNext(Unit.Default);
		}

		public void SetSources(IEnumerable<ITemplateSource> sources)
		{
			FunctionalList<ITemplateSource> sourceSnapshot = sources.ToFunctionalList();
			// Sorting makes the key independent of input order, so [B, A] and [A, B] match. The
			// published container keeps the caller's order.
			ImmutableArray<TemplateSourceCacheKey> sourceCacheKey = [.. sourceSnapshot
				.Select(TemplateSourceCacheKey.Create)
				.OrderBy(x => x.Type, StringComparer.Ordinal)
				.ThenBy(x => x.Crate, StringComparer.Ordinal)
				.ThenBy(x => x.OwnerId, StringComparer.Ordinal)
				.ThenBy(x => x.Name, StringComparer.Ordinal)];

			// An identical set neither clears the cache nor emits.
			if (_sourceCacheKey.SequenceEqual(sourceCacheKey))
			{
				return;
			}

			_sourceCacheKey = sourceCacheKey;
			ClearCategoryCache();
			_sources.OnNext(new Container(sourceSnapshot));
		}

		private ReplayAsyncEnumerable<ITemplatePointer> GetCachedTemplates(Container container, TemplateFilter filter)
		{
			var cacheKey = TemplateFilterCacheKey.Create(filter);
			var now = DateTimeOffset.UtcNow;
			ReplayAsyncEnumerable<ITemplatePointer>? templates = null;
			bool fromCache = false;

			using (_categoryCacheGate.EnterScope())
			{
				// Expired entries are removed only here, during a lookup.
				EvictExpiredEntries(now);

				if (_categoryCache.TryGetValue(cacheKey, out var cached))
				{
					templates = cached.Templates;
					fromCache = true;
				}
				else
				{
					// The callback passes this exact instance, so InvalidateCacheEntry removes
					// only this stream and not one that replaced it.
					templates = new ReplayAsyncEnumerable<ITemplatePointer>(LoadSources(container, filter, () =>
					{
						if (templates is not null)
						{
							InvalidateCacheEntry(cacheKey, templates);
						}
					}));
					// The cache is keyed by filter alone, so SetSources and Refresh must clear it
					// to keep one source set's results from serving another.
					_categoryCache[cacheKey] = new CachedTemplateStream(now, templates);
				}
			}

			if (fromCache)
			{
				// A cached stream does not rerun LoadSources, so the state reset it would send is
				// sent here.
				_state.OnNext(TemplateLoaderState.Empty);
			}
			return templates;
		}

		private void EvictExpiredEntries(DateTimeOffset now)
		{
			List<TemplateFilterCacheKey>? expired = null;
			foreach (var entry in _categoryCache)
			{
				// An entry created at 10:00 is evicted by any lookup at 10:02 or later.
				if (now - entry.Value.CreatedAt >= s_categoryCacheLifetime)
				{
					(expired ??= []).Add(entry.Key);
				}
			}

			if (expired is null)
			{
				return;
			}

			// Keys are collected first because the dictionary cannot change while it is being
			// enumerated.
			foreach (var key in expired)
			{
				var cached = _categoryCache[key];
				_categoryCache.Remove(key);
				// The returned task is discarded, so disposal is not awaited while the lock is
				// held.
				_ = cached.Templates.DisposeAsync();
			}
		}

		private void InvalidateCacheEntry(TemplateFilterCacheKey key, ReplayAsyncEnumerable<ITemplatePointer> templates)
		{
			using var scope = _categoryCacheGate.EnterScope();
			// If a newer stream already replaced this one under the same key, the newer one is
			// kept.
			if (_categoryCache.TryGetValue(key, out var cached) &&
			    ReferenceEquals(cached.Templates, templates))
			{
				_categoryCache.Remove(key);
			}
		}

		private void ClearCategoryCache()
		{
			using var scope = _categoryCacheGate.EnterScope();
			foreach (var cached in _categoryCache.Values)
			{
				_ = cached.Templates.DisposeAsync();
			}

			_categoryCache.Clear();
		}

		private record Container(FunctionalList<ITemplateSource> Sources)
		{
			public static Container Empty => new(FunctionalList<ITemplateSource>.Empty);

			/// <summary>
			/// Replaces any source with an equal CrateKey and appends the new one at the end.
			/// </summary>
			public Container AddSource(ITemplateSource source)
			{
				var sources = Sources;
				var equalSource = sources.FirstOrDefault(x => x.CrateKey.Equals(source.CrateKey));
				if (equalSource != null)
				{
					sources = sources.Remove(equalSource);
				}

				return this with { Sources = sources.Add(source) };
			}

			/// <summary>
			/// Compares sources element by element in order, which is what DistinctUntilChanged in
			/// LoadTemplates uses.
			/// </summary>
			public virtual bool Equals(Container? other)
			{
				return other is not null && Sources.SequenceEqual(other.Sources);
			}

			public override int GetHashCode()
			{
				// Combines element hashes in order, so it matches the order-sensitive Equals.
				return Sources.Aggregate(17, (hash, source) => hash * 31 + source.GetHashCode());
			}
		}

		private sealed record CachedTemplateStream(DateTimeOffset CreatedAt, ReplayAsyncEnumerable<ITemplatePointer> Templates);

		private sealed record TemplateSourceCacheKey(
			string Type,
			string Crate,
			string Name,
			TemplateSourcePermission Permissions,
			string OwnerId,
			DateTime? LastUpdated,
			int? TemplateCount)
		{
			public static TemplateSourceCacheKey Create(ITemplateSource source)
			{
				return new TemplateSourceCacheKey(
					source.GetType().FullName ?? source.GetType().Name,
					$"{source.CrateKey.GetType().FullName}:{source.CrateKey}",
					source.Name,
					source.Permissions,
					source.TemplateOwnerId,
					(source as CloudTemplateSource)?.LastUpdated,
					(source as CloudTemplateSource)?.TemplateCount);
			}
		}

		private sealed record TemplateFilterCacheKey(
			string SearchTerm,
			string OwnerIds,
			string Crates,
			string IsolatedTemplate,
			TemplateFilterType FilterType,
			bool? OnlyLocal,
			TemplateSortingFunction SortingFunction)
		{
			public static TemplateFilterCacheKey Create(TemplateFilter filter)
			{
				return new TemplateFilterCacheKey(
					filter.SearchTerm,
					string.Join("\u001F", filter.OwnerIds.OrderBy(x => x, StringComparer.Ordinal)),
					string.Join("\u001F", filter.Crates.Select(x => $"{x.GetType().FullName}:{x}").OrderBy(x => x, StringComparer.Ordinal)),
					filter.IsolatedTemplate is null ? string.Empty : $"{filter.IsolatedTemplate.Key.GetType().FullName}:{filter.IsolatedTemplate.Key}",
					filter.FilterType,
					filter.OnlyLocal,
					filter.SortingFunction);
			}
		}
	}
}
