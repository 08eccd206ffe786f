using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Local file cache for PowerPoint resources.
/// </summary>
public interface ILocalResourceFileCache
{
    /// <summary>
    /// Returns a lease on the local file; one overload also takes a resource identity.
    /// </summary>
    Task<IFileCacheLease> CacheAndGetLocalFile(string fullResourcePath, string resourceIdentity);
    Task<IFileCacheLease> CacheAndGetLocalFile(string resourcePath);

    Task CacheFile(string resourcePath);
}
