using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Retrieves Ark slide templates through the Ark client, caching downloads in the shared
/// file cache.
/// </summary>
public sealed class ArkTemplateService : IArkTemplateService
{
    private readonly IArkClient _arkClient;
    private readonly IFileCache _cache;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArkTemplateService"/> class.
    /// </summary>
    /// <param name="ArkClient">The client used to reach the Ark service.</param>
    /// <param name="Cache">The shared file cache.</param>
    public ArkTemplateService(IArkClient ArkClient, IFileCache Cache)
    {
        _arkClient = ArkClient;
        _cache = Cache;
    }

    /// <inheritdoc />
    public async Task<CloudTemplatePptxPayload> DownloadSlideTemplateAsync(Guid slideId, CancellationToken cancellationToken)
    {
        // The descriptor must be fetched first because the cache key depends on its BlobId, not
        // the slide id.
        var descriptor = await _arkClient.GetDownloadAsync(slideId, cancellationToken).ConfigureAwait(false);
        // The download delegate only runs when the cache lacks this blob, so repeated requests for
        // the same blob reuse the cached file.
        var lease = await _cache.GetAsync(
            $"ark-{descriptor.BlobId}.pptx",
            stream => _arkClient.DownloadAsync(descriptor.Url, stream, cancellationToken)
        ).ConfigureAwait(false);

        return new CloudTemplatePptxPayload(descriptor.BlobId, lease);
    }

    /// <inheritdoc />
    public async Task<CloudTemplatePngPayload> DownloadThumbnailAsync(Guid slideId, CancellationToken cancellationToken)
    {
        // Thumbnails use a separate descriptor and a .png key, so they never collide with the
        // slide file of the same blob.
        var descriptor = await _arkClient.GetThumbnailDownloadAsync(slideId, cancellationToken).ConfigureAwait(false);
        var lease = await _cache.GetAsync(
            $"ark-{descriptor.BlobId}.png",
            stream => _arkClient.DownloadAsync(descriptor.Url, stream, cancellationToken)
        ).ConfigureAwait(false);

        // The payload carries the lease, so the caller owns releasing it.
        return new CloudTemplatePngPayload(descriptor.BlobId, lease);
    }
}
