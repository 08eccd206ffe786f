/*
 * Wraps a remote API client so that the rest of the program can create, publish, list, search and
 * move templates and their collections, manage access roles, sign users in, create licenses and
 * ask for AI slide work. Most calls attach authentication built from the current user's email
 * address and machine fingerprint, which are read from application state at the moment of each
 * call. The four login methods choose one of two backends by the "MigratedApi" flag: the API
 * client directly, or a web API client whose results are turned into the same response types.
 * Template listing and search are returned as async streams that request later pages before the
 * caller reaches the end of the current one. Feature flags can wrap the API client in decorators
 * when the object is constructed.
 */
using Grunt.Api.Client;
using Grunt.Api.Models;
using Grunt.Api.Models.AccessControl;
using Grunt.Api.Models.Ai;
using Grunt.Api.Models.Authentication;
using Grunt.Api.Models.Licenses;
using Grunt.Api.Models.Versions;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Decorators;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Templates;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using System.Text.Json;
using System.IO;
using ReleaseVersion = Grunt.Api.Models.Versions.ReleaseVersion;
using TemplateFilterType = Grunt.Api.Models.TemplateFilterType;

namespace Dratanor.Oak.Core.Services;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

/// <summary>
/// Every authenticated method resolves its identity when it is called, not when it is constructed.
/// A call made before the email address or fingerprint is known throws InvalidOperationException,
/// and no request is sent.
/// </summary>
public sealed class CloudClient : ICloudClient
{
    /// <summary>
    /// Number of templates asked for in each list or search page request.
    /// </summary>
    private const int c_templatePageSize = 48;
    /// <summary>
    /// When this many items of a page are still left to yield, the request for the next page is
    /// started. With a full page of 48 the prefetch starts at index 36, so fetching overlaps the
    /// last 12 items.
    /// </summary>
    private const int c_templatePagePrefetchThreshold = 12;
    private readonly IGruntApiClient _apiClient;
    private readonly IApplicationStateManager _applicationStateManager;
    private readonly IEnvironment _environment;
    private readonly IConfiguration _configuration;
    private readonly IWebApiClient _webApiClient;

    public CloudClient(IHttpClientFactory httpClientFactory, IWebApiClient webApiClient, IApplicationStateManager applicationStateManager, IEnvironment environment, IConfiguration configuration)
    {
        _webApiClient = webApiClient;
        _applicationStateManager = applicationStateManager;
        _environment = environment;
        _configuration = configuration;

        // The 90-second timeout and the legacy base address are set on the HTTP client before the
        // API client is built over it.
        var httpClient = httpClientFactory.Create();
        httpClient.Timeout = TimeSpan.FromSeconds(90);
        httpClient.BaseAddress = configuration.LegacyGruntApiBaseUri;

        _apiClient = new GruntApiClient(httpClient);

        // Decorators are applied in order. When both flags are on, the local AI decorator wraps
        // the chaos monkey decorator, so calls pass through it first.
        if (configuration.IsEnabled("ChaosMonkeyGruntApi"))
        {
            _apiClient = new GruntApiClientChaosMonkeyDecorator(_apiClient);
        }

        if (configuration.IsEnabled("AskAiLocalServer"))
        {
            _apiClient = new GruntApiClientLocalAiDecorator(_apiClient);
        }
    }

    public async Task<TemplateResponse> CreateTemplateAsync(string collectionId, string name)
    {
        var request = new TemplateCreateRequest(name);

        return await _apiClient.CreateTemplateAsync(FingerprintAuthentication(), collectionId, request);
    }

    public async Task<TemplateResponse> GetTemplateAsync(string collectionId, string id)
    {
        return await _apiClient.GetTemplateAsync(FingerprintAuthentication(), collectionId, id);
    }

    public async Task RenameTemplateAsync(string collectionId, string id, string name)
    {
        await _apiClient.RenameTemplateAsync(FingerprintAuthentication(), collectionId, id, name);
    }

    public async Task DeleteTemplate(string collectionId, string id)
    {
        await _apiClient.DeleteTemplate(FingerprintAuthentication(), collectionId, id);
    }

    public async Task<CloudTemplateDraft> DraftTemplateAsync(string collectionId, string templateId, TemplateType templateType)
    {
        var request = new TemplateDraftRequest(templateType);

        var response = await _apiClient.DraftTemplateAsync(FingerprintAuthentication(), collectionId, templateId, request);
        // The draft carries the blob id and both upload URLs together with the ids and type, so
        // that PublishTemplateAsync needs nothing else.
        return new CloudTemplateDraft(collectionId, templateId, response.BlobId, templateType, response.SasUrl, response.ThumbnailSasUrl);
    }

    /// <summary>
    /// Both uploads must finish before the publish request is sent. If either upload throws, the
    /// template is not published. The returned id comes from the draft, not from the publish
    /// response.
    /// </summary>
    public async Task<string> PublishTemplateAsync(CloudTemplateDraft draft, bool isListed, Stream stream, Stream thumbnailStream, int width, int height)
    {
        await SasBlob.UploadFileAsync(draft.SasUrl, stream);
        await SasBlob.UploadFileAsync(draft.ThumbnailSasUrl, thumbnailStream);

        var request = new TemplatePublishRequest(draft.BlobId, draft.TemplateType, isListed, width, height);

        await _apiClient.PublishTemplateAsync(FingerprintAuthentication(), draft.CollectionId, draft.TemplateId, request);
        return draft.BlobId;
    }

    public async Task MoveTemplateAsync(string collectionId, string templateId, string targetCollectionId)
    {
        await _apiClient.MoveTemplateAsync(FingerprintAuthentication(), collectionId, templateId, targetCollectionId);
    }

    public async Task<CloudTemplateBlob> DownloadTemplateAsync(string collectionId, string id)
    {
        var authentication = FingerprintAuthentication();
        var response = await _apiClient.DownloadTemplateAsync(authentication, collectionId, id);
        // Only the blob id and SAS URL are returned. The content itself is fetched afterwards with
        // DownloadFromSasUrlAsync.
        return new CloudTemplateBlob(response.BlobId, response.SasUrl);
    }

    public async Task<CloudTemplateBlob> DownloadTemplateThumbnailAsync(string collectionId, string templateId)
    {
        var authentication = FingerprintAuthentication();
        var response = await _apiClient.DownloadTemplateThumbnailAsync(authentication, collectionId, templateId);
        return new CloudTemplateBlob(response.BlobId, response.SasUrl);
    }

    public async Task<string> GetTemplateVersionAsync(string collectionId, string id)
    {
        var authentication = FingerprintAuthentication();
        var response = await _apiClient.GetTemplateVersionAsync(authentication, collectionId, id);
        // A null blob id means nothing has been published, and that is reported as an exception
        // rather than returned as null.
        return response.BlobId ?? throw new InvalidOperationException("Template has no published version.");
    }

    /// <summary>
    /// Async iterator: no request is made until enumeration begins. Authentication is captured
    /// once, so every page is requested with the same identity even if application state changes
    /// during enumeration.
    /// </summary>
    public async IAsyncEnumerable<TemplateResponse> SearchTemplatesAsync(FunctionalList<string> collectionIds, string searchTerm, TemplateSortField sortField, TemplateSortOrder sortOrder)
    {
        var authentication = FingerprintAuthentication();

        // Search begins with this literal token, while GetTemplatesAsync begins with null.
        const string initialContinuationToken = "1";
        var pageTask = SearchTemplatesPageAsync(authentication, collectionIds, searchTerm, sortField, sortOrder, initialContinuationToken);

        // pageTask holds the next page's request. It is cleared after each await and set again
        // either by the prefetch inside the loop or by the fallback after it. It stays null,
        // ending the stream, once a page comes back without a continuation token.
        while (pageTask is not null)
        {
            var page = await pageTask;
            var nextContinuationToken = page.ContinuationToken;
            pageTask = null;

            // Math.Max clamps short pages. For 5 items, 5 - 12 = -7 becomes 0, so the next request
            // starts before the first item is yielded.
            var prefetchIndex = Math.Max(0, page.Templates.Length - c_templatePagePrefetchThreshold);
            for (var i = 0; i < page.Templates.Length; i++)
            {
                // The prefetch is started only when the consumer actually pulls the item at
                // prefetchIndex. If enumeration stops earlier, the next page is never requested.
                if (i == prefetchIndex && nextContinuationToken is not null)
                {
                    pageTask = SearchTemplatesPageAsync(authentication, collectionIds, searchTerm, sortField, sortOrder, nextContinuationToken);
                }

                yield return page.Templates[i];
            }

            // For a page with no templates the loop body never runs, so no prefetch was started.
            // This issues the next request anyway, so an empty page that still has a token does
            // not end the stream.
            if (nextContinuationToken is not null && pageTask is null)
            {
                pageTask = SearchTemplatesPageAsync(authentication, collectionIds, searchTerm, sortField, sortOrder, nextContinuationToken);
            }
        }
    }

    private async Task<PagedTemplatesResponse> SearchTemplatesPageAsync(FingerprintAuthentication authentication, IEnumerable<string> collectionIds, string searchTerm, TemplateSortField sortField, TemplateSortOrder sortOrder, string? continuationToken)
    {
        // The filter type is always TermsAndContent, and the page size is always the class
        // constant.
        return await _apiClient.SearchTemplatesAsync(authentication, collectionIds.ToFunctionalList(), searchTerm, sortField, sortOrder, TemplateFilterType.TermsAndContent, c_templatePageSize, continuationToken);
    }

    public async Task DownloadFromSasUrlAsync(string sasUrl, Stream stream)
    {
        await SasBlob.DownloadFileAsync(sasUrl, stream);
    }

    public async Task<TemplateCollectionResponse> CreateTemplateCollection(ITemplateOwner owner, string name)
    {
        return await _apiClient.CreateTemplateCollectionAsync(FingerprintAuthentication(), new TemplateCollectionCreateRequest(owner.Id, name));
    }

    public async Task<TemplateOwnerResponse[]> GetTemplateCollectionsAsync()
    {
        var authentication = FingerprintAuthentication();
        // The collections request also sends the application version.
        var version = RequireVersion();

        return await _apiClient.GetTemplateCollectionsAsync(authentication, version);
    }

    public async Task RenameTemplateCollectionAsync(string id, string name)
    {
        await _apiClient.RenameTemplateCollectionAsync(FingerprintAuthentication(), id, name);
    }


    public async Task DeleteTemplateCollection(string collectionId)
    {
        await _apiClient.DeleteTemplateCollection(FingerprintAuthentication(), collectionId);
    }

    /// <summary>
    /// Uses the same prefetch scheme as SearchTemplatesAsync. The first page is requested with a
    /// null continuation token.
    /// </summary>
    public async IAsyncEnumerable<TemplateResponse> GetTemplatesAsync(string collectionId)
    {
        var authentication = FingerprintAuthentication();

        var pageTask = ListTemplatesPageAsync(authentication, collectionId, continuationToken: null);

        while (pageTask is not null)
        {
            var page = await pageTask;
            var nextContinuationToken = page.ContinuationToken;
            pageTask = null;

            var prefetchIndex = Math.Max(0, page.Templates.Length - c_templatePagePrefetchThreshold);
            for (var i = 0; i < page.Templates.Length; i++)
            {
                if (i == prefetchIndex && nextContinuationToken is not null)
                {
                    pageTask = ListTemplatesPageAsync(authentication, collectionId, nextContinuationToken);
                }

                yield return page.Templates[i];
            }

            if (nextContinuationToken is not null && pageTask is null)
            {
                pageTask = ListTemplatesPageAsync(authentication, collectionId, nextContinuationToken);
            }
        }
    }

    private async Task<PagedTemplatesResponse> ListTemplatesPageAsync(FingerprintAuthentication authentication, string collectionId, string? continuationToken)
    {
        return await _apiClient.ListTemplatesAsync(authentication, collectionId, pageSize: c_templatePageSize, continuationToken: continuationToken);
    }

    public async Task<TemplateCollectionUserResponse> GetTemplateCollectionInfoAsync(string collectionId)
    {
        return await _apiClient.GetTemplateCollectionUsersAsync(FingerprintAuthentication(), collectionId);
    }

    public async Task AssignAccessRoleAsync(string ownerId, string collectionId, IAssignAccessRoleRequest request)
    {
        await _apiClient.AssignAccessRole(FingerprintAuthentication(), ownerId, collectionId, request);
    }

    public async Task RemoveAccessRoleAsync(string collectionId, string id)
    {
        // The removal is made in the Template access context, and the API call receives id before
        // collectionId.
        await _apiClient.RemoveAccessRole(FingerprintAuthentication(), id, AccessContext.Template, collectionId);
    }

    public async Task<RequestEmailLoginResponse> RequestEmailLogin(string email, EmailLoginContext context)
    {
        // With the flag off, the web API's result is mapped to the same response type. A null
        // result gives a response whose token is null rather than an exception.
        if (_configuration.IsEnabled("MigratedApi"))
        {
            var request = new RequestEmailLoginRequest(email, context);

            return await _apiClient.RequestEmailLogin(request);
        }
        else
        {
            var result = await _webApiClient.RequestEmailLogin(email);
            return new RequestEmailLoginResponse(result?.Token);
        }
    }

    public async Task<CheckAutoLoginResponse> CheckAutoLogin(string partialToken)
    {
        // On the legacy path a null result, or any status other than Validated, becomes
        // Unauthorized. Only the null case drops the token.
        if (_configuration.IsEnabled("MigratedApi"))
        {
            var request = new CheckAutoLoginRequest(partialToken);

            return await _apiClient.CheckAutoLogin(request);
        }
        else
        {
            var result = await _webApiClient.CheckAutoLogin(new PartialPasswordToken { Token = partialToken });
            if (result is null)
            {
                return new CheckAutoLoginResponse(AutoLoginStatus.Unauthorized, null);
            }
            return new CheckAutoLoginResponse(result.Status is AutoLoginState.Validated ? AutoLoginStatus.Validated : AutoLoginStatus.Unauthorized, result.Token);
        }
    }

    public async Task<ExchangeTokenResponse> ExchangeToken(string token)
    {
        if (_configuration.IsEnabled("MigratedApi"))
        {
            var request = new ExchangeTokenRequest(token);

            return await _apiClient.ExchangeToken(request);
        }
        else
        {
            // Unlike the email login request, a null result here is treated as an error.
            var result = await _webApiClient.Authenticate(token) ?? throw new InvalidOperationException("Authenticate returned no response.");
            return new ExchangeTokenResponse(result.AccessToken);
        }
    }

    public async Task<PersistentGrantResponse> PersistentGrant(string accessToken, bool featureRequiresMigratedApi = false)
    {
        // featureRequiresMigratedApi lets a caller force the migrated path even when the flag is
        // off. That path authenticates with the bearer access token and sends both the fingerprint
        // and the environment's client id.
        if (_configuration.IsEnabled("MigratedApi") || featureRequiresMigratedApi)
        {
            var request = new PersistentGrantRequest(RequireFingerprint(), RequireClientId());

            return await _apiClient.PersistentGrant(new BearerAuthentication(accessToken), request);
        }
        else
        {
            var result = await _webApiClient.PersistentGrant(new AuthenticationIdentity(accessToken), RequireFingerprint()) ?? throw new InvalidOperationException("PersistentGrant returned no response.");
            // The legacy path sends only the fingerprint alongside the access token, and copies
            // fingerprint, email address and name into the response.
            return new PersistentGrantResponse(result.Fingerprint, result.EmailAddress, result.Name);
        }
    }

    public async Task<RequestTokenLoginResponse> RequestTokenLogin()
    {
        if (_configuration.IsEnabled("MigratedApi"))
        {
            // Both paths need the email address and fingerprint. The migrated path sends them as
            // fingerprint authentication, the legacy path as separate arguments.
            var authentication = FingerprintAuthentication();

            return await _apiClient.RequestTokenLogin(authentication);
        }
        else
        {
            var result = await _webApiClient.RequestTokenLogin(RequireEmailAddress(), RequireFingerprint()) ?? throw new InvalidOperationException("RequestTokenLogin returned no response.");
            return new RequestTokenLoginResponse(result.Token);
        }
    }

    public async Task<GetWebUserResponse> GetWebUser()
    {
        var authentication = FingerprintAuthentication();

        return await _apiClient.GetWebUser(authentication);
    }

    public async Task<IsDomainRegisteredResponse> IsDomainRegistered(string email)
    {
        // No authentication is attached, but the application version must be available to build
        // the request.
        var request = new IsDomainRegisteredRequest(email, RequireVersion());

        return await _apiClient.IsDomainRegistered(request);
    }

    public async Task<AccessTokenResponse> GetAccessToken()
    {
        var authentication = FingerprintAuthentication();

        return await _apiClient.GetAccessToken(authentication);
    }

    public async Task CreateLicense(string email, LicenseType licenseType, string firstName, string lastName)
    {
        // Sent without any authentication, using only the details passed in.
        var request = new CreateLicenseRequest(email, licenseType, firstName, lastName);

        await _apiClient.CreateLicense(request);
    }

    public async Task<GenerateSlideResponse> GenerateSlide(SlideGenerationModel model, JsonElement state, JsonElement data)
    {
        // Version and authentication are resolved before the request is built, so missing state
        // fails before anything is sent.
        var version = RequireVersion();
        var authentication = FingerprintAuthentication();

        var request = new GenerateSlideRequest(version, model, state, data);

        return await _apiClient.GenerateSlide(authentication, request);
    }

    public async Task<SlideReviewResponse> GetAiSlideReview(JsonElement slideJson, string imageBase64, CancellationToken cancellationToken)
    {
        var authentication = FingerprintAuthentication();

        // The slide JSON and the base64 image are sent as given, with no checks in this method.
        var request = new SlideReviewRequest(slideJson, imageBase64);

        return await _apiClient.SlideReview(authentication, request);
    }

    public async Task<SlideSolutionsResponse> GetAiSlideSolutions(string id, CancellationToken cancellationToken)
    {
        var authentication = FingerprintAuthentication();

        // The id is passed through unchanged to request solutions.
        var request = new SlideSolutionsRequest(id);

        return await _apiClient.SlideSolutions(authentication, request);
    }

    public async Task<GetServiceUsageResponse> GetServiceUsage()
    {
        var authentication = FingerprintAuthentication();

        return await _apiClient.GetServiceUsage(authentication);
    }

    /// <summary>
    /// A new value is built on every call from whatever application state holds at that moment. The
    /// email address is checked first, so when both values are missing the email message is the one
    /// thrown.
    /// </summary>
    private FingerprintAuthentication FingerprintAuthentication()
    {
        return new FingerprintAuthentication(RequireEmailAddress(), RequireFingerprint());
    }

    private string RequireEmailAddress()
    {
        // A null email address is turned into an exception, so callers never receive a partial
        // identity.
        return _applicationStateManager.GetEmailAddress() ?? throw new InvalidOperationException("No user email address available");
    }

    private string RequireFingerprint()
    {
        // A null fingerprint is turned into an exception, just as a missing email address is.
        return _applicationStateManager.GetFingerprint() ?? throw new InvalidOperationException("No machine fingerprint available");
    }

    private ReleaseVersion RequireVersion()
    {
        // The converted version is returned as is. The ! operator only silences the nullable
        // warning and adds no runtime check.
        return _applicationStateManager.GetVersion().ToApiReleaseVersion()!;
    }

    private string RequireClientId()
    {
        // Read from the environment on each call. Only the migrated PersistentGrant path uses it.
        return _environment.ClientId;
    }
}
