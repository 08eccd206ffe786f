using System.IO;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Client for the ARK public API: search and downloading the actual file bytes.
/// </summary>
public interface IArkClient
{
    /// <summary>
    /// Whether ARK endpoint and credentials are configured.
    /// </summary>
    bool IsConfigured { get; }

    /// <summary>
    /// Search ARK for slides matching <paramref name="query"/>.
    /// </summary>
    Task<IReadOnlyList<ArkSlideSearchHit>> SearchAsync(
        string query,
        int maxResults,
        CancellationToken cancellationToken);

    /// <summary>
    /// Resolve a download descriptor for a slide's file.
    /// </summary>
    Task<ArkDownloadDescriptor> GetDownloadAsync(Guid slideId, CancellationToken cancellationToken);

    /// <summary>
    /// Resolve a download descriptor for a slide's thumbnail image.
    /// </summary>
    Task<ArkDownloadDescriptor> GetThumbnailDownloadAsync(Guid slideId, CancellationToken cancellationToken);

    /// <summary>
    /// Fetch the bytes at the given URL into the supplied stream.
    /// </summary>
    Task DownloadAsync(string relativeUrl, Stream target, CancellationToken cancellationToken);
}
