/*
 * Declares the calls the app makes to the cloud API, and GruntApiClient is the HTTP implementation
 * of these calls. Most calls take an IAuthenticationScheme as their first argument; the calls
 * without one are sent with no credentials. Calls that return a plain Task carry no result: they
 * only complete on success or throw.
 */
using Dratanor.Foundation;
using Grunt.Api.Models;
using Grunt.Api.Models.AccessControl;
using Grunt.Api.Models.Ai;
using Grunt.Api.Models.Authentication;
using Grunt.Api.Models.Configurations;
using Grunt.Api.Models.Licenses;
using Grunt.Api.Models.Logs;
using Grunt.Api.Models.Support;
using Grunt.Api.Models.Versions;

namespace Grunt.Api.Client;

/// <summary>
/// The cloud API: templates and their collections, access roles, sign-in, licences and AI.
/// </summary>
public interface IGruntApiClient
{
    /// <summary>
    /// In the HTTP implementation, entityOwnerId and entityId become two escaped path segments.
    /// </summary>
    Task AssignAccessRole(IAuthenticationScheme authentication, string entityOwnerId, string entityId, IAssignAccessRoleRequest request);

    Task<CheckAutoLoginResponse> CheckAutoLogin(CheckAutoLoginRequest query);

    Task CreateLicense(CreateLicenseRequest request);

    Task<TemplateResponse> CreateTemplateAsync(IAuthenticationScheme authentication, string collectionId, TemplateCreateRequest request);

    Task<TemplateCollectionResponse> CreateTemplateCollectionAsync(IAuthenticationScheme authentication, TemplateCollectionCreateRequest request);

    Task DeleteTemplate(IAuthenticationScheme authentication, string collectionId, string id);

    Task DeleteTemplateCollection(IAuthenticationScheme authentication, string collectionId);

    Task<TemplateDownloadResponse> DownloadTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id);

    Task<TemplateThumbnailDownloadResponse> DownloadTemplateThumbnailAsync(IAuthenticationScheme authentication, string collectionId, string id);

    Task<TemplateDraftResponse> DraftTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplateDraftRequest request);

    /// <summary>
    /// Unauthenticated; the returned access token string can back a BearerAuthentication.
    /// </summary>
    Task<ExchangeTokenResponse> ExchangeToken(ExchangeTokenRequest request);

    Task<GenerateSlideResponse> GenerateSlide(IAuthenticationScheme authentication, GenerateSlideRequest request);

    Task<AccessTokenResponse> GetAccessToken(IAuthenticationScheme authentication);

    Task<ConfigurationResponse> GetConfiguration(IAuthenticationScheme authentication, GetConfigurationRequest request);

    /// <summary>
    /// Needs no authentication; the reply is read into LatestVersionInfo.
    /// </summary>
    Task<LatestVersionInfo> GetLatestVersionInfo();

    Task<GetLicenseResponse> GetLicense(IAuthenticationScheme authentication, GetLicenseRequest query);

    Task<GetServiceUsageResponse> GetServiceUsage(IAuthenticationScheme authentication);

    Task<TemplateResponse> GetTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id);

    /// <summary>
    /// Sends the ReleaseVersion as the whole request body and returns an array of
    /// TemplateOwnerResponse.
    /// </summary>
    Task<TemplateOwnerResponse[]> GetTemplateCollectionsAsync(IAuthenticationScheme authentication, ReleaseVersion version);

    Task<TemplateCollectionUserResponse> GetTemplateCollectionUsersAsync(IAuthenticationScheme authentication, string collectionId);

    Task<TemplateVersionResponse> GetTemplateVersionAsync(IAuthenticationScheme authentication, string collectionId, string id);

    Task<GetWebUserResponse> GetWebUser(IAuthenticationScheme authentication);

    Task<IsDomainRegisteredResponse> IsDomainRegistered(IsDomainRegisteredRequest request);

    /// <summary>
    /// pageSize and continuationToken are optional, and each is added to the query only when it is
    /// not null.
    /// </summary>
    Task<PagedTemplatesResponse> ListTemplatesAsync(IAuthenticationScheme authentication, string collectionId, int? pageSize = null, string continuationToken = null);

    /// <summary>
    /// Follows the same paging rules as ListTemplatesAsync, under one template's versions path.
    /// </summary>
    Task<PagedTemplateVersionsResponse> ListTemplateVersionsAsync(IAuthenticationScheme authentication, string collectionId, string id, int? pageSize = null, string continuationToken = null);

    Task Log(LogRequest request);

    /// <summary>
    /// No body; newCollectionId becomes part of the path.
    /// </summary>
    Task MoveTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string newCollectionId);

    /// <summary>
    /// The only call that requires BearerAuthentication instead of any scheme.
    /// </summary>
    Task<PersistentGrantResponse> PersistentGrant(BearerAuthentication authentication, PersistentGrantRequest request);

    Task PublishTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplatePublishRequest request);

    /// <summary>
    /// context appears in the URL as its enum member name, between the two ids.
    /// </summary>
    Task RemoveAccessRole(IAuthenticationScheme authentication, string ownerId, AccessContext context, string entityId);

    /// <summary>
    /// The new name is sent as a {"name": ...} body; RenameTemplateCollectionAsync works the same
    /// way for collections.
    /// </summary>
    Task RenameTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string name);

    Task RenameTemplateCollectionAsync(IAuthenticationScheme authentication, string id, string name);

    Task<RequestEmailLoginResponse> RequestEmailLogin(RequestEmailLoginRequest request);

    Task<RequestTokenLoginResponse> RequestTokenLogin(IAuthenticationScheme authentication);

    /// <summary>
    /// limit and the sort and filter choices travel in a JSON body, not in the query; a null
    /// continuationToken is sent as JSON null.
    /// </summary>
    Task<PagedTemplatesResponse> SearchTemplatesAsync(IAuthenticationScheme authentication, FunctionalList<string> collectionIds, string query, TemplateSortField sortField,
        TemplateSortOrder sortOrder, TemplateFilterType filterType, int limit, string continuationToken);

    Task<SlideReviewResponse> SlideReview(IAuthenticationScheme authentication, SlideReviewRequest request);

    Task<SlideSolutionsResponse> SlideSolutions(IAuthenticationScheme authentication, SlideSolutionsRequest request);

    Task<SlideSuggestionsResponse> SlideSuggestions(IAuthenticationScheme authentication, SlideSuggestionsRequest request);

    Task SubmitFeedback(SubmitFeedbackRequest request);

    Task SwitchLicense(IAuthenticationScheme authentication, SwitchLicenseRequest request);
}
