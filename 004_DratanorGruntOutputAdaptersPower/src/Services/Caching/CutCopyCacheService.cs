/*
 * Keeps a snapshot of page objects keyed by page object key, each stored with its data service,
 * slot index and the project's custom color schemes, so a later lookup by key can recover them.
 * The slide methods clear the cache, then resolve each slide's page through the binder resolver
 * and utility hubs and add one entry per page object. CachePageObject adds a single entry without
 * clearing.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services.Caching
{
    internal sealed class CutCopyCacheService
    {
        /// <summary>
        /// Inserts use Dictionary.Add, which throws ArgumentException when a key is already
        /// present. The slide methods clear the cache first, so only keys repeated within one call
        /// can collide.
        /// </summary>
        private readonly Dictionary<PageObjectKey, Entry> _pageObjectDataCache
            = new Dictionary<PageObjectKey, Entry>();

        public int Count => _pageObjectDataCache.Count;

        private void AddToCache(ISlide slide, DocumentUtilityHub documentUtilities, IBinderResolver binderResolver)
        {
            DataServiceManager dataServiceManager = documentUtilities.DataServiceManager;
            PageBinder pageBinder = binderResolver.ResolvePageBinder(slide);
            Page page = pageBinder.Page;
            PageUtilityHub pageUtilityHub = documentUtilities.PageUtilities.GetUtilityHub(page);
            // Computed once per slide by flattening the schemes of every color scheme group in the
            // project and keeping the custom ones. Every entry from this slide shares this array.
            ImmutableArray<CustomColorScheme> colorSchemes = documentUtilities.Session.Project.ColorSchemes.SelectMany(x => x.ColorSchemes).OfType<CustomColorScheme>().ToImmutableArray();
            // Passed by ref to TryFindSlotIndex and carried from one loop iteration to the next.
            int tempIndex = default;

            foreach (IPageObject pageObject in page.Objects)
            {
                int? slotIndex = null;

                // A slot index is recorded only for a slot-positioned object whose lookup succeeds
                // with a value other than -1. For example, a result of 2 stores 2, while a result
                // of -1 or a failed lookup leaves null.
                if (pageObject.Position is SlotPositionDefinition slotPositionDefinition && pageUtilityHub.LayoutHandler.TryFindSlotIndex(slotPositionDefinition.ClaimKey, ref tempIndex) && tempIndex != -1)
                {
                    slotIndex = tempIndex;
                }

                Dratanor.Data.DataServices.IDataService dataService = null;

                // Only data-driven objects get a data service, looked up by their data source key.
                // All other objects are cached with null.
                if (pageObject is IDataDrivenPageObject dataDrivenPageObject)
                {
                    dataService = dataServiceManager.GetDataService(dataDrivenPageObject.DataSourceKey);
                }

                CachePageObject(pageObject, colorSchemes, slotIndex, dataService);
            }
        }

        public void CachePageObject(IPageObject pageObject, ImmutableArray<CustomColorScheme> colorSchemes, int? slotIndex, Dratanor.Data.DataServices.IDataService dataService)
        {
            Entry entry = new Entry(pageObject, dataService, slotIndex, colorSchemes);
            _pageObjectDataCache.Add(pageObject.Key, entry);
        }

        public void CacheSlidePageObjects(ISlide slide, DocumentUtilityHub documentUtilities, IBinderResolver binderResolver)
        {
            ClearCache();

            AddToCache(slide, documentUtilities, binderResolver);
        }

        public void CacheSlidesPageObjects(ImmutableArray<ISlide> slides, DocumentUtilityHub documentUtilities, IBinderResolver binderResolver)
        {
            // The cache is cleared once before the loop, so entries from all the given slides
            // accumulate. An empty array leaves the cache empty.
            ClearCache();

            foreach (ISlide slide in slides)
            {
                AddToCache(slide, documentUtilities, binderResolver);
            }
        }

        public void ClearCache()
        {
            _pageObjectDataCache.Clear();
        }

        public bool TryGetCachedPageObjectByKey(PageObjectKey pageObjectKey, out IPageObject pageObject, out Dratanor.Data.DataServices.IDataService dataService, out int? slotIndex, out ImmutableArray<CustomColorScheme> colorSchemes)
        {
            if (_pageObjectDataCache.TryGetValue(pageObjectKey, out Entry entry))
            {
                pageObject = entry.PageObject;
                dataService = entry.DataService;
                slotIndex = entry.SlotIndex;
                colorSchemes = entry.ColorSchemes;

                return true;
            }

            // On a miss every out value is reset, and the color schemes come back as an empty
            // array rather than a default one.
            pageObject = null;
            dataService = null;
            slotIndex = null;
            colorSchemes = ImmutableArray<CustomColorScheme>.Empty;

            return false;
        }

        private class Entry
        {
            public Entry(IPageObject pageObject, IDataService dataService, int? slotIndex, ImmutableArray<CustomColorScheme> colorSchemes)
            {
                PageObject = pageObject;
                DataService = dataService;
                SlotIndex = slotIndex;
                ColorSchemes = colorSchemes;
            }

            public ImmutableArray<CustomColorScheme> ColorSchemes { get; }
            public IDataService DataService { get; }
            public IPageObject PageObject { get; }
            public int? SlotIndex { get; }
        }
    }
}
