/*
 * Passes every IGruntApiClient call to the wrapped client except SlideSuggestions. That call is
 * sent instead as a multipart form POST to a service on the loopback address at port 8000, and the
 * raw response text is wrapped in a SlideSuggestionsResponse. The wrapped client, set once in the
 * constructor, is the only state, and SlideSuggestions does not use it. All other members return
 * the inner client's task unchanged, so their results, exceptions and timing are the inner
 * client's. If this decorator wraps other decorators, those inner layers never see
 * SlideSuggestions calls, because they stop here.
 */
using System;
using Grunt.Api.Client;
using Grunt.Api.Models;
using Grunt.Api.Models.AccessControl;
using Grunt.Api.Models.Authentication;
using Grunt.Api.Models.Versions;
using Dratanor.Foundation;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace Dratanor.Oak.Core.Decorators;

/// <summary>
/// Implements the full client interface so it can stand in anywhere an IGruntApiClient is expected,
/// diverting just one AI call.
/// </summary>
public sealed class GruntApiClientLocalAiDecorator : IGruntApiClient
{
    /// <summary>
    /// The constructor does not check this field for null. A null value only surfaces as a
    /// NullReferenceException when a forwarded member runs, while SlideSuggestions works
    /// regardless.
    /// </summary>
    private IGruntApiClient _inner;

    public GruntApiClientLocalAiDecorator(IGruntApiClient Inner)
    {
        _inner = Inner;
    }

    /// <summary>
    /// Each single-line member from here on simply returns the inner client's task, without
    /// awaiting or wrapping it.
    /// </summary>
    public Task AssignAccessRole(IAuthenticationScheme authentication, string entityOwnerId, string entityId, IAssignAccessRoleRequest request)                                                                                                                                                                                                 {    return _inner.AssignAccessRole(authentication, entityOwnerId, entityId, request);}
    public Task<CheckAutoLoginResponse> CheckAutoLogin(CheckAutoLoginRequest request)                                                                                                                                                                                                                                                             {    return _inner.CheckAutoLogin(request);}
    public Task<RequestTokenLoginResponse> RequestTokenLogin(IAuthenticationScheme authentication)                                                                                                                                                                                                                                                {    return _inner.RequestTokenLogin(authentication);}
    public Task<GetWebUserResponse> GetWebUser(IAuthenticationScheme authentication)                                                                                                                                                                                                                                                              {    return _inner.GetWebUser(authentication);}
    public Task<IsDomainRegisteredResponse> IsDomainRegistered(IsDomainRegisteredRequest request)                                                                                                                                                                                                                                                 {    return _inner.IsDomainRegistered(request);}
    public Task<AccessTokenResponse> GetAccessToken(IAuthenticationScheme authentication)                                                                                                                                                                                                                                                         {    return _inner.GetAccessToken(authentication);}
    /// <summary>
    /// Configuration requests go to the inner client, so any configuration read by the program
    /// comes from the regular backend even while suggestions come from the local service.
    /// </summary>
    public Task<global::Grunt.Api.Models.Configurations.ConfigurationResponse> GetConfiguration(IAuthenticationScheme authentication, global::Grunt.Api.Models.Configurations.GetConfigurationRequest request)                                                                                                                                                   {    return _inner.GetConfiguration(authentication, request);}
    public Task<TemplateResponse> CreateTemplateAsync(IAuthenticationScheme authentication, string collectionId, TemplateCreateRequest request)                                                                                                                                                                                                   {    return _inner.CreateTemplateAsync(authentication, collectionId, request);}
    public Task<TemplateCollectionResponse> CreateTemplateCollectionAsync(IAuthenticationScheme authentication, TemplateCollectionCreateRequest request)                                                                                                                                                                                          {    return _inner.CreateTemplateCollectionAsync(authentication, request);}
    public Task DeleteTemplate(IAuthenticationScheme authentication, string collectionId, string id)                                                                                                                                                                                                                                              {    return _inner.DeleteTemplate(authentication, collectionId, id);}
    public Task DeleteTemplateCollection(IAuthenticationScheme authentication, string collectionId)                                                                                                                                                                                                                                               {    return _inner.DeleteTemplateCollection(authentication, collectionId);}
    public Task<TemplateDownloadResponse> DownloadTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id)                                                                                                                                                                                                            {    return _inner.DownloadTemplateAsync(authentication, collectionId, id);}
    public Task<TemplateThumbnailDownloadResponse> DownloadTemplateThumbnailAsync(IAuthenticationScheme authentication, string collectionId, string id)                                                                                                                                                                                           {    return _inner.DownloadTemplateThumbnailAsync(authentication, collectionId, id);}
    public Task<TemplateDraftResponse> DraftTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplateDraftRequest request)                                                                                                                                                                                     {    return _inner.DraftTemplateAsync(authentication, collectionId, id, request);}
    public Task<ExchangeTokenResponse> ExchangeToken(ExchangeTokenRequest request)                                                                                                                                                                                                                                                                {    return _inner.ExchangeToken(request);}
    public Task<TemplateResponse> GetTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id)                                                                                                                                                                                                                          {    return _inner.GetTemplateAsync(authentication, collectionId, id);}
    public Task<TemplateOwnerResponse[]> GetTemplateCollectionsAsync(IAuthenticationScheme authentication, ReleaseVersion version)                                                                                                                                                                                                                {    return _inner.GetTemplateCollectionsAsync(authentication, version);}
    public Task<TemplateCollectionUserResponse> GetTemplateCollectionUsersAsync(IAuthenticationScheme authentication, string collectionId)                                                                                                                                                                                                       {    return _inner.GetTemplateCollectionUsersAsync(authentication, collectionId);}
    public Task<TemplateVersionResponse> GetTemplateVersionAsync(IAuthenticationScheme authentication, string collectionId, string id)                                                                                                                                                                                                           {    return _inner.GetTemplateVersionAsync(authentication, collectionId, id);}
    /// <summary>
    /// Optional paging arguments are forwarded explicitly, so the inner client sees the caller's
    /// values, including nulls, and not its own defaults.
    /// </summary>
    public Task<PagedTemplatesResponse> ListTemplatesAsync(IAuthenticationScheme authentication, string collectionId, int? limit = null, string continuationToken = null)                                                                                                                                                                        {    return _inner.ListTemplatesAsync(authentication, collectionId, limit, continuationToken);}
    public Task<PagedTemplateVersionsResponse> ListTemplateVersionsAsync(IAuthenticationScheme authentication, string collectionId, string id, int? limit = null, string continuationToken = null)                                                                                                                                                  {    return _inner.ListTemplateVersionsAsync(authentication, collectionId, id, limit, continuationToken);}
    public Task MoveTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string newCollectionId)                                                                                                                                                                                                                   {    return _inner.MoveTemplateAsync(authentication, collectionId, id, newCollectionId);}
    /// <summary>
    /// This signature takes a BearerAuthentication rather than the general IAuthenticationScheme,
    /// as the interface requires.
    /// </summary>
    public Task<PersistentGrantResponse> PersistentGrant(BearerAuthentication authentication, PersistentGrantRequest request)                                                                                                                                                                                                                     {    return _inner.PersistentGrant(authentication, request);}
    public Task PublishTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplatePublishRequest request)                                                                                                                                                                                                        {    return _inner.PublishTemplateAsync(authentication, collectionId, id, request);}
    public Task RemoveAccessRole(IAuthenticationScheme authentication, string ownerId, AccessContext context, string entityId)                                                                                                                                                                                                                    {    return _inner.RemoveAccessRole(authentication, ownerId, context, entityId);}
    public Task RenameTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string name)                                                                                                                                                                                                                             {    return _inner.RenameTemplateAsync(authentication, collectionId, id, name);}
    public Task RenameTemplateCollectionAsync(IAuthenticationScheme authentication, string id, string name)                                                                                                                                                                                                                                        {    return _inner.RenameTemplateCollectionAsync(authentication, id, name);}
    public Task<RequestEmailLoginResponse> RequestEmailLogin(RequestEmailLoginRequest request)                                                                                                                                                                                                                                                    {    return _inner.RequestEmailLogin(request);}
    public Task SubmitFeedback(global::Grunt.Api.Models.Support.SubmitFeedbackRequest request)                                                                                                                                                                                                                                                            {    return _inner.SubmitFeedback(request);}
    public Task CreateLicense(global::Grunt.Api.Models.Licenses.CreateLicenseRequest request)                                                                                                                                                                                                                                                             {    return _inner.CreateLicense(request);}
    public Task SwitchLicense(IAuthenticationScheme authentication, global::Grunt.Api.Models.Licenses.SwitchLicenseRequest request)                                                                                                                                                                                                                      {    return _inner.SwitchLicense(authentication, request);}
    public Task<global::Grunt.Api.Models.Licenses.GetLicenseResponse> GetLicense(IAuthenticationScheme authentication, global::Grunt.Api.Models.Licenses.GetLicenseRequest request)                                                                                                                                                                            {    return _inner.GetLicense(authentication, request);}
    public Task Log(global::Grunt.Api.Models.Logs.LogRequest request)                                                                                                                                                                                                                                                                                     {    return _inner.Log(request);}
    public Task<global::Grunt.Api.Models.Ai.GetServiceUsageResponse> GetServiceUsage(IAuthenticationScheme authentication)                                                                                                                                                                                                                                {    return _inner.GetServiceUsage(authentication);}
    public Task<LatestVersionInfo> GetLatestVersionInfo()                                                                                                                                                                                                                                                                                         {    return _inner.GetLatestVersionInfo();}
    /// <summary>
    /// Search arguments are passed through in the same order, so continuation tokens from earlier
    /// pages remain valid for the inner client.
    /// </summary>
    public Task<PagedTemplatesResponse> SearchTemplatesAsync(IAuthenticationScheme authentication, FunctionalList<string> collectionIds, string query, TemplateSortField sortField, TemplateSortOrder sortOrder, TemplateFilterType filterType, int limit, string continuationToken)                                                               {    return _inner.SearchTemplatesAsync(authentication, collectionIds, query, sortField, sortOrder, filterType, limit, continuationToken);}
    
    /// <summary>
    /// Builds the local request entirely from the SlideSuggestionsRequest. The authentication
    /// argument does not appear in the request sent. The result is whatever text the local service
    /// returns, wrapped without parsing.
    /// </summary>
    public async Task<global::Grunt.Api.Models.Ai.SlideSuggestionsResponse> SlideSuggestions(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.SlideSuggestionsRequest request) {
        // A new HttpClient with default settings is created for each call. It does not go through
        // ProxyAwareHttpClientFactory, so the UseProxy setting has no effect on this request.
        var httpClient = new HttpClient();

        // The address is fixed to the loopback interface, so the call only succeeds when a service
        // is listening on port 8000 of the same machine.
        string url = "http://127.0.0.1:8000/api/v3/ai-slide-suggestions";

        // The form has three text fields. "user" is always "dev", "slideJson" holds the string
        // form of request.SlideJson, and "slideImage" holds the base64 image as given. A null
        // SlideJson throws a NullReferenceException, and a null ImageBase64 makes StringContent
        // throw an ArgumentNullException. Both happen before any request is sent.
        var content = new MultipartFormDataContent
        {
            { new StringContent("dev"), "user" },
            { new StringContent(request.SlideJson.ToString()), "slideJson" },
            { new StringContent(request.ImageBase64), "slideImage" }
        };

        // The request is a POST to the fixed URL with the multipart form as its body. It adds one
        // custom header, DEV-MASTER-KEY, with a fixed value taken from the code.
        var httpRequest = new HttpRequestMessage
        {
            Method = HttpMethod.Post,
            RequestUri = new Uri(url),
            Headers = {
                {
                    "DEV-MASTER-KEY",
                    "<DEV_MASTER_KEY>"
                }
            },
            Content = content
        };

        // Declared outside the try block so the response is still in scope for reading the body
        // after the exception handling.
        HttpResponseMessage response;

        // CancellationToken.None means the caller cannot cancel this call. It ends only when the
        // local service responds or HttpClient's default 100-second timeout expires.
        try {
            response = await httpClient.SendAsync(httpRequest, CancellationToken.None);
        } catch (OperationCanceledException) {
            // Cancellations, including the TaskCanceledException that HttpClient throws on
            // timeout, are rethrown unchanged. Callers can therefore tell a timeout apart from
            // other failures.
            throw;
        } catch {
            // Any other failure, such as a refused connection when nothing listens on port 8000,
            // becomes an InvalidOperationException. It has no message and no inner exception, so
            // the original cause is not carried along.
            throw new InvalidOperationException();
        }
        // The whole response body is read as one string and handed to the SlideSuggestionsResponse
        // constructor. No JSON parsing or status handling happens in this method.
        return new global::Grunt.Api.Models.Ai.SlideSuggestionsResponse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Slide generation, review and solutions still go to the inner client. Only the suggestions
    /// call is answered locally.
    /// </summary>
    public Task<global::Grunt.Api.Models.Ai.GenerateSlideResponse> GenerateSlide(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.GenerateSlideRequest request)         {    return _inner.GenerateSlide(authentication, request);}
    public Task<global::Grunt.Api.Models.Ai.SlideReviewResponse> SlideReview(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.SlideReviewRequest request)                 {    return _inner.SlideReview(authentication, request);}
    public Task<global::Grunt.Api.Models.Ai.SlideSolutionsResponse> SlideSolutions(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.SlideSolutionsRequest request)     {    return _inner.SlideSolutions(authentication, request);}
}
