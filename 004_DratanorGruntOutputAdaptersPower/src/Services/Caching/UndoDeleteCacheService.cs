using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Collections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services.Caching
{
    /// <summary>
    /// A cache that stores slide objects that have been deleted, by way of the PowerPoint handlers, or through the clean-up operations provided by the handler.
    /// </summary>
    internal sealed class UndoDeleteCacheService
    {
        public UndoDeleteCacheService()
        {
        }

        /// <summary>
        /// Returns true only if we have never cached a slide object.
        /// If we have slide object in the cache then returns false.
        /// </summary>
        public bool IsEmpty { get; private set; } = true;

        /// <summary>
        /// Given the slides, pages, project and resolver, will cache all of the slide objects (and related information) currently on the slides.
        /// </summary>
        public void AddToCache(ImmutableArray<ISlide> slides, Project project, IBinderResolver binderResolver) {
            // Entries from every slide are gathered first so that an empty batch leaves the cache
            // and IsEmpty untouched.
            var entriesToCache = new List<Entry>();
            foreach (var slide in slides) {
                var page = binderResolver.ResolvePageBinder(slide).Page;
                var layoutHandler = new PageLayoutHandler(page);
                entriesToCache.AddRange(PopulateEntriesToCache(page, layoutHandler, project));
            }

            // With no page objects on any slide, IsEmpty keeps its current value, so it stays true
            // until a batch with at least one object arrives.
            if (entriesToCache.Count == 0)
                return;

            // The builder is sized to the entry count, so ToImmutable hands back the exact array
            // without resizing.
            var keyValuePairsToCache = ImmutableArray.CreateBuilder<(PageObjectKey, Entry)>(entriesToCache.Count);
            foreach (var entry in entriesToCache) {
                keyValuePairsToCache.Add((entry.PageObject.Key, entry));
            }

            // The whole batch goes to the capped dictionary in one Set call, which holds at most
            // c_undoStackSize (50) entries.
            _cache.Set(keyValuePairsToCache.ToImmutable());
            // IsEmpty only ever goes from true to false here; nothing in this class sets it back.
            IsEmpty = false;
        }

        /// <summary>
        /// Given a page object key, looks into the cache to see if there is a page object that we have cached. If so,
        /// returns the cached page object and the data service associated with that page object. If not found, returns false.
        /// </summary>
        /// <param name="pageObjectKey">The page object key to use to find the cached page object.</param>
        /// <param name="pageObject">If a cached page object is found, then returned as an out parameter else this will be null.</param>
        /// <param name="dataService">If a cached page object is found, then returned as an out parameter else this will be null.</param>
        /// <param name="slotIndex">If the cached page object is slot driven, the slot index will be returned as an out parameter else this will be null.</param>
        /// <returns>True if the cached page object for the given key was found and pageObject and dataService is filled else returns false.</returns>
        internal bool TryGetCachedPageObjectByKey(
            PageObjectKey pageObjectKey,
            out IPageObject pageObject,
            out IDataService dataService,
            out int? slotIndex)
        {
            // The out values are reset before the lookup so that a miss returns all three as null.
            pageObject = null;
            dataService = null;
            slotIndex = null;

            if (!_cache.TryGetValue(pageObjectKey, out var cachedObject))
                return false;

            pageObject = cachedObject.PageObject;
            dataService = cachedObject.DataService;
            slotIndex = cachedObject.SlotIndex;
            return true;
        }

        //Max cache size, the amount of page objects we can have cached at a given time.
        private const int c_undoStackSize = 50;

        /// <summary>
        /// Keyed by page object key, so caching the same object again gives one entry per key.
        /// </summary>
        readonly CappedDictionary<PageObjectKey, Entry> _cache = new CappedDictionary<PageObjectKey, Entry>(c_undoStackSize);

        /// <summary>
        /// A cache entry.
        /// </summary>
        private sealed class Entry
        {
            public Entry(IPageObject pageObject, IDataService dataService, int? slotIndex)
            {
                PageObject = pageObject;
                DataService = dataService;
                SlotIndex = slotIndex;
            }
            public IDataService DataService { get; }
            public IPageObject PageObject { get; }
            public int? SlotIndex { get; }
        }

        /// <summary>
        /// Iterates over all page objects inside the given page and populates a cache entry with all of the related information
        /// for that page object, yielding back the entry as an iterator.
        /// </summary>
        /// <param name="page">The page to iterate of the objects of.</param>
        /// <param name="layoutHandler">The handler that describes how the page is laid out.</param>
        /// <param name="project">The project to find data services in.</param>
        private IEnumerable<Entry> PopulateEntriesToCache(Page page, PageLayoutHandler layoutHandler, Project project) {
            // An empty page yields no entries.
            if (page.Objects.Length == 0)
                yield break;

            foreach (var pageObj in page.Objects) {
                // The slot index stays null for objects without a slot position, or when the claim
                // key is not found or resolves to -1.
                int? iIndex = null;

                if (pageObj.Position is SlotPositionDefinition slotPos) {
                    if (layoutHandler.TryFindSlotIndex(slotPos.ClaimKey, out int index)) {
                        if (index != -1)
                            iIndex = index;
                    }
                }

                IDataService dataService = null;
                // Only data-driven objects get a data service; every other entry stores null.
                if (pageObj is IDataDrivenPageObject ddObj) {
                    var found = project.FindDataService(ddObj.DataSourceKey);
                    // The Maybe's Value is read without a HasValue check, so whether this is null
                    // or throws for an unknown key depends on Maybe.
                    dataService = found.Value;
                }
                yield return new Entry(pageObj, dataService, iIndex);
            }
        }
    }
}
