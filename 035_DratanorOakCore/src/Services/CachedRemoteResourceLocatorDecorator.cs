/*
 * Wraps another resource locator and keeps up to a fixed number of fetched resources in memory.
 * Get answers from the cache when it can; otherwise it fetches through the wrapped locator and
 * stores any non-null result. Find and Score always go straight to the wrapped locator.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Services
{
    public sealed class CachedRemoteResourceLocatorDecorator : IRemoteResourceLocator
    {
        /// <summary>
        /// PutCache trims the cache back to this many entries after each insertion.
        /// </summary>
        const int c_numberOfResourcesToCache = 100;

        private readonly IRemoteResourceLocator _remoteResourceLocator;

        private ConcurrentDictionary<RemoteResourceIdentifier, RemoteResource> _resourceCache = new();
        public CachedRemoteResourceLocatorDecorator(IRemoteResourceLocator remoteResourceLocator)
        {
            _remoteResourceLocator = remoteResourceLocator;
        }

        public int NumberOfCachedResources => _resourceCache.Count;

        private RemoteResource? GetFromCache(RemoteResourceIdentifier identifier)
        {
            return _resourceCache.TryGetValue(identifier, out RemoteResource? result) ? result : null;
        }

        private async Task<RemoteResource?> GetFromUnderlyingProvider(RemoteResourceIdentifier identifier)
        {
            var result = await _remoteResourceLocator.Get(identifier).ConfigureAwait(false);
            // A null result is not cached, so the next Get for that identifier asks the wrapped
            // locator again.
            if (result is null) return null;

            PutCache(identifier, result);

            return result;
        }

        private void PutCache(RemoteResourceIdentifier identifier, RemoteResource result)
        {
            _resourceCache[identifier] = result;

            // With 101 entries diff is 1 and one key is removed. Keys come in the dictionary's
            // enumeration order, which ConcurrentDictionary doesn't tie to insertion order, so the
            // removed key can be the one just added.
            int diff = _resourceCache.Count - c_numberOfResourcesToCache;
            if (diff > 0)
            {
                var first100Items = _resourceCache.Keys.Take(diff).ToImmutableArray();

                foreach (var item in first100Items)
                {
                    _resourceCache.TryRemove(item, out _);
                }
            }
        }

        public Task<ImmutableArray<RemoteResourceMetaData>> Find(string searchTerm)
        {
            return _remoteResourceLocator.Find(searchTerm);
        }

        public async Task<RemoteResource?> Get(RemoteResourceIdentifier identifier)
        {
            var result = GetFromCache(identifier) ?? await GetFromUnderlyingProvider(identifier).ConfigureAwait(false);

            return result;
        }

        public Task Score(string dataPoint, RemoteResourceIdentifier identifier)
        {
            return _remoteResourceLocator.Score(dataPoint, identifier);
        }
    }
}
