/*
 * Maps each cloud API call onto one HTTP request. The public methods only pick an HTTP method, a
 * relative path and an optional body and authentication scheme, then hand them to the private Send
 * pair. Path segments built from caller ids go through Escape, and Collection, Template and Paged
 * build the common URL shapes. The non-generic Send applies the scheme, serializes the body with
 * the shared options, sends the request and throws on a failure status. Send<T> adds reading the
 * reply with the same options. Calls made with a null scheme go out with no credentials.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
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
/// The cloud API over an HttpClient whose BaseAddress the configuration sets. Bodies are JSON with
/// camel-case names and enums by name; a status that is no success throws HttpRequestException, whose message
/// carries the status, e.g. "403 (Forbidden)".
/// </summary>
public sealed class GruntApiClient : IGruntApiClient
{
    /// <summary>
    /// Shared by every instance and used for both request bodies and replies, so a change here
    /// alters both directions at once. The web defaults also make reading case-insensitive and
    /// accept numbers given as strings.
    /// </summary>
    private static readonly JsonSerializerOptions s_json = new(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };

    /// <summary>
    /// Every path handed to it is relative with no leading slash, so it resolves against
    /// BaseAddress by standard URI rules. A base ending in ".../api/" keeps "api", while ".../api"
    /// without the trailing slash drops it. The class never disposes this client, so its lifetime
    /// belongs to the caller.
    /// </summary>
    private readonly HttpClient _client;

    public GruntApiClient(HttpClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// Both ids are escaped as separate path segments. The request is serialized by its runtime
    /// type, so the concrete class's properties are sent, not only the interface's.
    /// </summary>
    public Task AssignAccessRole(IAuthenticationScheme authentication, string entityOwnerId, string entityId, IAssignAccessRoleRequest request)
        => Send(HttpMethod.Post, $"v1/access/{Escape(entityOwnerId)}/{Escape(entityId)}", authentication, request);

    /// <summary>
    /// Sent with a null scheme, so the request carries no credentials.
    /// </summary>
    public Task<CheckAutoLoginResponse> CheckAutoLogin(CheckAutoLoginRequest query)
        => Send<CheckAutoLoginResponse>(HttpMethod.Post, "v1/authentication/check-auto-login", null, query);

    public Task CreateLicense(CreateLicenseRequest request)
        => Send(HttpMethod.Post, "v1/licenses", null, request);

    public Task<TemplateResponse> CreateTemplateAsync(IAuthenticationScheme authentication, string collectionId, TemplateCreateRequest request)
        => Send<TemplateResponse>(HttpMethod.Post, $"{Collection(collectionId)}/templates", authentication, request);

    public Task<TemplateCollectionResponse> CreateTemplateCollectionAsync(IAuthenticationScheme authentication, TemplateCollectionCreateRequest request)
        => Send<TemplateCollectionResponse>(HttpMethod.Post, "v1/collections", authentication, request);

    public Task DeleteTemplate(IAuthenticationScheme authentication, string collectionId, string id)
        => Send(HttpMethod.Delete, Template(collectionId, id), authentication);

    public Task DeleteTemplateCollection(IAuthenticationScheme authentication, string collectionId)
        => Send(HttpMethod.Delete, Collection(collectionId), authentication);

    public Task<TemplateDownloadResponse> DownloadTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id)
        => Send<TemplateDownloadResponse>(HttpMethod.Get, $"{Template(collectionId, id)}/download", authentication);

    public Task<TemplateThumbnailDownloadResponse> DownloadTemplateThumbnailAsync(IAuthenticationScheme authentication, string collectionId, string id)
        => Send<TemplateThumbnailDownloadResponse>(HttpMethod.Get, $"{Template(collectionId, id)}/thumbnail", authentication);

    public Task<TemplateDraftResponse> DraftTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplateDraftRequest request)
        => Send<TemplateDraftResponse>(HttpMethod.Post, $"{Template(collectionId, id)}/draft", authentication, request);

    public Task<ExchangeTokenResponse> ExchangeToken(ExchangeTokenRequest request)
        => Send<ExchangeTokenResponse>(HttpMethod.Post, "v1/authentication/exchange-token", null, request);

    public Task<GenerateSlideResponse> GenerateSlide(IAuthenticationScheme authentication, GenerateSlideRequest request)
        => Send<GenerateSlideResponse>(HttpMethod.Post, "v1/ai/generate-slide", authentication, request);

    public Task<AccessTokenResponse> GetAccessToken(IAuthenticationScheme authentication)
        => Send<AccessTokenResponse>(HttpMethod.Get, "v1/authentication/access-token", authentication);

    /// <summary>
    /// Sent as a POST so that the request object can travel as a JSON body; GetLicense and
    /// GetTemplateCollectionsAsync do the same.
    /// </summary>
    public Task<ConfigurationResponse> GetConfiguration(IAuthenticationScheme authentication, GetConfigurationRequest request)
        => Send<ConfigurationResponse>(HttpMethod.Post, "v1/configuration", authentication, request);

    public Task<LatestVersionInfo> GetLatestVersionInfo()
        => Send<LatestVersionInfo>(HttpMethod.Get, "v1/versions/latest", null);

    public Task<GetLicenseResponse> GetLicense(IAuthenticationScheme authentication, GetLicenseRequest query)
        => Send<GetLicenseResponse>(HttpMethod.Post, "v1/licenses/current", authentication, query);

    public Task<GetServiceUsageResponse> GetServiceUsage(IAuthenticationScheme authentication)
        => Send<GetServiceUsageResponse>(HttpMethod.Get, "v1/ai/usage", authentication);

    public Task<TemplateResponse> GetTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id)
        => Send<TemplateResponse>(HttpMethod.Get, Template(collectionId, id), authentication);

    /// <summary>
    /// The ReleaseVersion itself is the whole body, and the JSON array in the reply is read
    /// straight into an array.
    /// </summary>
    public Task<TemplateOwnerResponse[]> GetTemplateCollectionsAsync(IAuthenticationScheme authentication, ReleaseVersion version)
        => Send<TemplateOwnerResponse[]>(HttpMethod.Post, "v1/collections/owners", authentication, version);

    public Task<TemplateCollectionUserResponse> GetTemplateCollectionUsersAsync(IAuthenticationScheme authentication, string collectionId)
        => Send<TemplateCollectionUserResponse>(HttpMethod.Get, $"{Collection(collectionId)}/users", authentication);

    public Task<TemplateVersionResponse> GetTemplateVersionAsync(IAuthenticationScheme authentication, string collectionId, string id)
        => Send<TemplateVersionResponse>(HttpMethod.Get, $"{Template(collectionId, id)}/version", authentication);

    public Task<GetWebUserResponse> GetWebUser(IAuthenticationScheme authentication)
        => Send<GetWebUserResponse>(HttpMethod.Get, "v1/users/me", authentication);

    public Task<IsDomainRegisteredResponse> IsDomainRegistered(IsDomainRegisteredRequest request)
        => Send<IsDomainRegisteredResponse>(HttpMethod.Post, "v1/authentication/domain-registered", null, request);

    /// <summary>
    /// Paged appends only the query parameters that are set; see Paged for the exact strings.
    /// </summary>
    public Task<PagedTemplatesResponse> ListTemplatesAsync(IAuthenticationScheme authentication, string collectionId, int? pageSize = null, string continuationToken = null)
        => Send<PagedTemplatesResponse>(HttpMethod.Get, Paged($"{Collection(collectionId)}/templates", pageSize, continuationToken), authentication);

    public Task<PagedTemplateVersionsResponse> ListTemplateVersionsAsync(IAuthenticationScheme authentication, string collectionId, string id, int? pageSize = null, string continuationToken = null)
        => Send<PagedTemplateVersionsResponse>(HttpMethod.Get, Paged($"{Template(collectionId, id)}/versions", pageSize, continuationToken), authentication);

    public Task Log(LogRequest request)
        => Send(HttpMethod.Post, "v1/logs", null, request);

    /// <summary>
    /// No body: the target collection id is escaped into the path, and the POST goes out with no
    /// content.
    /// </summary>
    public Task MoveTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string newCollectionId)
        => Send(HttpMethod.Post, $"{Template(collectionId, id)}/move/{Escape(newCollectionId)}", authentication);

    /// <summary>
    /// Typed to BearerAuthentication rather than the interface, so only a bearer token can
    /// authorize this call.
    /// </summary>
    public Task<PersistentGrantResponse> PersistentGrant(BearerAuthentication authentication, PersistentGrantRequest request)
        => Send<PersistentGrantResponse>(HttpMethod.Post, "v1/authentication/persistent-grant", authentication, request);

    public Task PublishTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplatePublishRequest request)
        => Send(HttpMethod.Post, $"{Template(collectionId, id)}/publish", authentication, request);

    /// <summary>
    /// The context enum goes into the path as its member name through ToString, bypassing the JSON
    /// options; only the two ids are escaped.
    /// </summary>
    public Task RemoveAccessRole(IAuthenticationScheme authentication, string ownerId, AccessContext context, string entityId)
        => Send(HttpMethod.Delete, $"v1/access/{Escape(ownerId)}/{context}/{Escape(entityId)}", authentication);

    /// <summary>
    /// The anonymous object is written as {"name": "..."}. Its property is found through the
    /// runtime type that Send passes to the serializer.
    /// </summary>
    public Task RenameTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string name)
        => Send(HttpMethod.Post, $"{Template(collectionId, id)}/rename", authentication, new { name });

    public Task RenameTemplateCollectionAsync(IAuthenticationScheme authentication, string id, string name)
        => Send(HttpMethod.Post, $"{Collection(id)}/rename", authentication, new { name });

    public Task<RequestEmailLoginResponse> RequestEmailLogin(RequestEmailLoginRequest request)
        => Send<RequestEmailLoginResponse>(HttpMethod.Post, "v1/authentication/request-email-login", null, request);

    public Task<RequestTokenLoginResponse> RequestTokenLogin(IAuthenticationScheme authentication)
        => Send<RequestTokenLoginResponse>(HttpMethod.Post, "v1/authentication/request-token-login", authentication);

    /// <summary>
    /// Builds the body inline. The collection ids become a JSON array, and the three enums go out
    /// by name, e.g. "UpdatedAt". A null continuationToken is written as null, because the web
    /// defaults keep null properties.
    /// </summary>
    public Task<PagedTemplatesResponse> SearchTemplatesAsync(IAuthenticationScheme authentication, FunctionalList<string> collectionIds, string query, TemplateSortField sortField,
        TemplateSortOrder sortOrder, TemplateFilterType filterType, int limit, string continuationToken)
        => Send<PagedTemplatesResponse>(HttpMethod.Post, "v1/templates/search", authentication,
            new { collectionIds = collectionIds.ToArray(), query, sortField, sortOrder, filterType, limit, continuationToken });

    public Task<SlideReviewResponse> SlideReview(IAuthenticationScheme authentication, SlideReviewRequest request)
        => Send<SlideReviewResponse>(HttpMethod.Post, "v1/ai/slide-review", authentication, request);

    public Task<SlideSolutionsResponse> SlideSolutions(IAuthenticationScheme authentication, SlideSolutionsRequest request)
        => Send<SlideSolutionsResponse>(HttpMethod.Post, "v1/ai/slide-solutions", authentication, request);

    public Task<SlideSuggestionsResponse> SlideSuggestions(IAuthenticationScheme authentication, SlideSuggestionsRequest request)
        => Send<SlideSuggestionsResponse>(HttpMethod.Post, "v1/ai/slide-suggestions", authentication, request);

    public Task SubmitFeedback(SubmitFeedbackRequest request)
        => Send(HttpMethod.Post, "v1/support/feedback", null, request);

    public Task SwitchLicense(IAuthenticationScheme authentication, SwitchLicenseRequest request)
        => Send(HttpMethod.Post, "v1/licenses/switch", authentication, request);

    /// <summary>
    /// Percent-encodes one path segment so that a slash or space inside an id stays inside that
    /// segment: "a/b c" becomes "a%2Fb%20c". A null id throws ArgumentNullException.
    /// </summary>
    private static string Escape(string segment) => Uri.EscapeDataString(segment);

    private static string Collection(string collectionId) => $"v1/collections/{Escape(collectionId)}";

    /// <summary>
    /// Nests under Collection, so both ids are escaped: ("c 1", "t") gives
    /// "v1/collections/c%201/templates/t".
    /// </summary>
    private static string Template(string collectionId, string id) => $"{Collection(collectionId)}/templates/{Escape(id)}";

    /// <summary>
    /// Keeps only the parts that are set and joins them with '&amp;'. pageSize 20 with token "a b"
    /// gives "?pageSize=20&amp;continuationToken=a%20b", and pageSize alone gives "?pageSize=20".
    /// With neither set, the path just ends in a bare '?'. Only the token is escaped; the number is
    /// appended as it is.
    /// </summary>
    private static string Paged(string path, int? pageSize, string? continuationToken)
        => path + "?" + string.Join("&", new[]
        {
            pageSize is null ? null : "pageSize=" + pageSize,
            continuationToken is null ? null : "continuationToken=" + Escape(continuationToken),
        }.Where(part => part != null));

    /// <summary>
    /// Waits for the status-checked response, then reads its body with the shared options; the
    /// using disposes the response once reading ends. A literal JSON null body yields null despite
    /// the '!', and a body that is not valid JSON for T throws JsonException.
    /// </summary>
    private async Task<T> Send<T>(HttpMethod method, string path, IAuthenticationScheme? authentication, object? body = null)
    {
        using var response = await Send(method, path, authentication, body).ConfigureAwait(false);
        return (await response.Content.ReadFromJsonAsync<T>(s_json).ConfigureAwait(false))!;
    }

    /// <summary>
    /// The scheme is applied to the fresh request before it is sent, and the status is checked
    /// before the response is returned. The non-generic public methods, which ignore the result,
    /// complete once that check has passed.
    /// </summary>
    private async Task<HttpResponseMessage> Send(HttpMethod method, string path, IAuthenticationScheme? authentication, object? body = null)
    {
        using var request = new HttpRequestMessage(method, path);
        authentication?.Apply(request);
        if (body != null)
        {
            // Serialized by the runtime type, so interface-typed and anonymous bodies send all
            // their concrete properties. A null body leaves the request with no content.
            request.Content = JsonContent.Create(body, body.GetType(), options: s_json);
        }

        var response = await _client.SendAsync(request).ConfigureAwait(false);
        // On success the response is returned undisposed; Send<T> disposes it after reading.
        response.EnsureSuccessStatusCode();
        return response;
    }
}
