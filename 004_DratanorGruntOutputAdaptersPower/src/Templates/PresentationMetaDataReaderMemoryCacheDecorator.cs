/*
 * Keeps recently read presentation metadata in the process-wide MemoryCache, keyed by the file
 * path's text, and calls the inner reader only on a miss. Entries expire 30 seconds after they are
 * stored. A static semaphore serializes all calls, so concurrent misses for one path do not each
 * reach the inner reader.
 */
using System;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public class PresentationMetaDataReaderMemoryCacheDecorator : IPresentationMetaDataReader
    {
        private readonly IPresentationMetaDataReader _inner;
        private static readonly SemaphoreSlim s_oneThread = new SemaphoreSlim(1, 1);

        public PresentationMetaDataReaderMemoryCacheDecorator(IPresentationMetaDataReader inner)
        {
            _inner = inner;
        }

        public async Task<PresentationMetaData> ReadMetaData(IFilePath filePath)
        {
            await s_oneThread.WaitAsync();
            try
            {
                var cache = MemoryCache.Default;
                var cacheKey = filePath.ToString();
                // The as cast gives null for an absent or expired entry, which sends control to
                // the inner reader.
                var metaData = cache.Get(cacheKey) as PresentationMetaData;
                if (metaData == null)
                {
                    metaData = await _inner.ReadMetaData(filePath);

                    // fixed the cache to have a 30 seconds expiry
                    cache.Set(filePath.ToString(), metaData, DateTimeOffset.UtcNow.AddSeconds(30));
                }
                return metaData;
            }
            finally
            {
                s_oneThread.Release();
            }
        }
    }
}
