using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Download methods take a collection id and a template id. Each returns a payload typed by its
/// template kind.
/// </summary>
public interface ICloudTemplateService
{
    /// <summary>
    /// Creates a collection under the given owner.
    /// </summary>
    Task<TemplateCollectionResponse> CreateTemplateCollection(ITemplateOwner owner, string name);

    Task<CloudTemplatePageObjectPayload> DownloadObjectTemplateAsync(string collectionId, string templateId);

    Task<CloudTemplatePngPayload> DownloadImageTemplateAsync(string collectionId, string templateId);

    Task<WebAssetPayload> DownloadWebAssetTemplateAsync(string collectionId, string templateId);

    Task<CloudTemplateSlideDeckPayload> DownloadSlideDeckTemplateAsync(string collectionId, string templateId);

    Task<CloudTemplateSlidePointerPayload> DownloadSlidePointerTemplateAsync(string collectionId, string templateId);

    /// <summary>
    /// Downloads the full presentation slide template
    /// </summary>
    Task<CloudTemplatePptxPayload> DownloadSlideTemplateAsync(string collectionId, string templateId);

    /// <summary>
    /// Downloads the full presentation slide template
    /// </summary>
    Task<CloudTemplatePptxPayload> DownloadSlideTemplateAsync(string collectionId, string templateId, string versionedCacheKey);

    /// <summary>
    /// Downloads the thumbnail for the specified slide
    /// </summary>
    Task<CloudTemplatePngPayload> DownloadTemplateThumbnailAsync(string collectionId, string templateId);

    /// <summary>
    /// Downloads the thumbnail for the specified slide
    /// </summary>
    Task<CloudTemplatePngPayload> DownloadTemplateThumbnailAsync(string collectionId, string templateId, string versionedCacheKey);
}
