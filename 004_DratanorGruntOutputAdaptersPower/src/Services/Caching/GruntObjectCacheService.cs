/*
 * Owns one cut/copy cache and one undo-delete cache and answers lookups by key from them in that
 * order.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Theming;
using Dratanor.Data.DataServices;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services.Caching
{
    internal class GruntObjectCacheService
    {
        internal GruntObjectCacheService()
        {
            CutCopyCacheService = new CutCopyCacheService();
            UndoDeleteCacheService = new UndoDeleteCacheService();
        }

        public CutCopyCacheService CutCopyCacheService { get; }

        /// <summary>
        /// True only when both caches are empty.
        /// </summary>
        public bool IsEmpty => CutCopyCacheService.Count == 0 && UndoDeleteCacheService.IsEmpty;

        public UndoDeleteCacheService UndoDeleteCacheService { get; }

        public bool TryGetCachedPageObjectByKey(PageObjectKey pageObjectKey, out IPageObject pageObject, out Dratanor.Data.DataServices.IDataService dataService, out int? slotIndex, out ImmutableArray<CustomColorScheme> colorSchemes)
        {
            // A cut/copy hit wins. On a miss the undo-delete cache is asked; it gives no color
            // schemes, so the array is set to empty first.
            if (CutCopyCacheService.TryGetCachedPageObjectByKey(pageObjectKey, out pageObject, out dataService, out slotIndex, out colorSchemes))
            {
                return true;
            }

            colorSchemes = ImmutableArray<CustomColorScheme>.Empty;
            return UndoDeleteCacheService.TryGetCachedPageObjectByKey(pageObjectKey, out pageObject, out dataService, out slotIndex);
        }
    }
}
