/*
 * Keeps thumbnail results in the process-wide MemoryCache for 30 seconds, keyed by the file path's
 * string form. On a miss it falls through to the inner reader, and a static semaphore serializes
 * lookups across all instances.
 */
using System;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Templates.Cache;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public class PresentationThumbnailReaderMemoryCacheDecorator : IPresentationThumbnailReader
    {
        private static SemaphoreSlim s_oneThread = new SemaphoreSlim(1, 1);
        private readonly IPresentationThumbnailReader _inner;

        public PresentationThumbnailReaderMemoryCacheDecorator(IPresentationThumbnailReader inner)
        {
            _inner = inner;
        }

        public async Task<PresentationThumbnailData> ReadThumbnails(IFilePath filePath)
        {
            await s_oneThread.WaitAsync();
            try
            {
                MemoryCache defaultCache = MemoryCache.Default;
                string key = filePath.ToString();
                PresentationThumbnailData thumbnails = defaultCache.Get(key) as PresentationThumbnailData;
                if (thumbnails == null)
                {
                    thumbnails = await this._inner.ReadThumbnails(filePath);
                    // The expiry is absolute: an entry stored at time t is gone at t plus 30
                    // seconds, however often it is read in between.
                    defaultCache.Set(filePath.ToString(), thumbnails, DateTimeOffset.UtcNow.AddSeconds(30.0));
                }
                return thumbnails;
            }
            finally
            {
                s_oneThread.Release();
            }
        }
    }
}
