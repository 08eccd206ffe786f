/*
 * Gathers remote calls behind one async interface: templates in collections, drafting and
 * publishing, downloads, search, collection management and access roles, login and token exchange,
 * license creation, AI slide generation and review, and service usage. Most template calls address
 * a template by collection id plus template id. PublishTemplateAsync takes a CloudTemplateDraft,
 * which DraftTemplateAsync returns.
 */
using System.IO;
using System.Text.Json;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Templates;
using Grunt.Api.Models;
using Grunt.Api.Models.AccessControl;
using Grunt.Api.Models.Authentication;
using Grunt.Api.Models.Ai;

namespace Dratanor.Oak.Core.Services;

public interface ICloudClient
{
    Task<TemplateResponse> CreateTemplateAsync(string collectionId, string name);
    Task<TemplateResponse> GetTemplateAsync(string collectionId, string id);
    Task RenameTemplateAsync(string collectionId, string id, string name);
    /// <summary>
    /// Returns a Task despite lacking the Async suffix, so it must still be awaited.
    /// </summary>
    Task DeleteTemplate(string collectionId, string id);

    Task<CloudTemplateDraft> DraftTemplateAsync(
        string collectionId,
        string templateId,
        TemplateType templateType);

    /// <summary>
    /// Takes the draft together with caller-supplied content and thumbnail streams and a width and
    /// height, and returns a string.
    /// </summary>
    Task<string>
        PublishTemplateAsync(
            CloudTemplateDraft draft,
            bool isListed,
            Stream stream,
            Stream thumbnailStream,
            int width,
            int height);

    Task MoveTemplateAsync(string collectionId, string templateId, string targetCollectionId);
    Task<CloudTemplateBlob> DownloadTemplateAsync(string collectionId, string id);
    Task<CloudTemplateBlob> DownloadTemplateThumbnailAsync(string collectionId, string templateId);
    Task<string> GetTemplateVersionAsync(string collectionId, string id);

    /// <summary>
    /// Returns an async stream, so callers enumerate with await foreach and may stop early; the
    /// search spans all given collection ids.
    /// </summary>
    IAsyncEnumerable<TemplateResponse> SearchTemplatesAsync(
        FunctionalList<string> collectionIds,
        string searchTerm,
        TemplateSortField sortField,
        TemplateSortOrder sortOrder);

    /// <summary>
    /// Writes what the URL points to into the supplied stream instead of returning bytes.
    /// </summary>
    Task DownloadFromSasUrlAsync(string sasUrl, Stream stream);

    Task<TemplateCollectionResponse> CreateTemplateCollection(ITemplateOwner owner, string name);
    Task<TemplateOwnerResponse[]> GetTemplateCollectionsAsync();
    Task RenameTemplateCollectionAsync(string id, string name);
    /// <summary>
    /// Like DeleteTemplate, returns a Task that must be awaited even without the Async suffix.
    /// </summary>
    Task DeleteTemplateCollection(string collectionId);
    /// <summary>
    /// Also an async stream, yielding the templates of one collection as they arrive.
    /// </summary>
    IAsyncEnumerable<TemplateResponse> GetTemplatesAsync(string collectionId);
    Task<TemplateCollectionUserResponse> GetTemplateCollectionInfoAsync(string collectionId);

    Task AssignAccessRoleAsync(string ownerId,
        string collectionId,
        IAssignAccessRoleRequest request);

    Task RemoveAccessRoleAsync(string collectionId, string id);

    Task<RequestEmailLoginResponse> RequestEmailLogin(string email, EmailLoginContext context);
    Task<CheckAutoLoginResponse> CheckAutoLogin(string partialToken);
    Task<ExchangeTokenResponse> ExchangeToken(string token);
    /// <summary>
    /// The flag defaults to false when the caller omits it.
    /// </summary>
    Task<PersistentGrantResponse> PersistentGrant(string accessToken, bool featureRequiresMigratedApi = false);
    Task<RequestTokenLoginResponse> RequestTokenLogin();
    Task<GetWebUserResponse> GetWebUser();
    Task<IsDomainRegisteredResponse> IsDomainRegistered(string email);
    Task<AccessTokenResponse> GetAccessToken();
    /// <summary>
    /// The global:: prefix makes LicenseType resolve from the root namespace, whatever else is in
    /// scope.
    /// </summary>
    Task CreateLicense(string email, global::Grunt.Api.Models.Licenses.LicenseType licenseType, string firstName, string lastName);

    /// <summary>
    /// State and data travel as raw JsonElement values, so no typed model is imposed on them here.
    /// </summary>
    Task<GenerateSlideResponse> GenerateSlide(
        SlideGenerationModel model,
        JsonElement state,
        JsonElement data);

    /// <summary>
    /// The slide arrives as JSON and its image as a base64 string, and the call can be cancelled.
    /// </summary>
    Task<SlideReviewResponse> GetAiSlideReview(
        JsonElement slideJson,
        string imageBase64,
        CancellationToken cancellationToken);

    Task<SlideSolutionsResponse> GetAiSlideSolutions(
        string id,
        CancellationToken cancellationToken);

    Task<GetServiceUsageResponse> GetServiceUsage();
}
