/*
 * Wraps another IGruntApiClient and injects random failures into it. Each call first draws from a
 * Random: about half the time it throws a ResponseErrorException carrying a FailedDependency (424)
 * response, and the inner client is never reached. Otherwise the call is forwarded unchanged and
 * the inner client's task is returned as is. The only shared state is one Random per decorator
 * instance, so every member draws from the same sequence. The members are not async, so the throw
 * happens while the method runs: callers get an exception from the call itself rather than a
 * faulted task.
 */
using System;
using Grunt.Api.Client;
using Grunt.Api.Models;
using Grunt.Api.Models.AccessControl;
using Grunt.Api.Models.Authentication;
using Grunt.Api.Models.Versions;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Decorators;

/// <summary>
/// Every IGruntApiClient member follows one pattern: call PotentialChaos, then return the inner
/// client's task unchanged.
/// </summary>
public sealed class GruntApiClientChaosMonkeyDecorator : IGruntApiClient
{
    /// <summary>
    /// Receives all calls that survive the coin flip. It is checked for null in the constructor, so
    /// it is never null afterwards.
    /// </summary>
    private readonly IGruntApiClient _innerClient;
    /// <summary>
    /// Created once per decorator and used by every member. Each forwarded call uses exactly one
    /// NextDouble value to decide whether to fail.
    /// </summary>
    private readonly Random _rand;

    public GruntApiClientChaosMonkeyDecorator(IGruntApiClient innerClient)
    {
        // A null inner client is rejected here, so a misconfigured chain fails at construction
        // rather than at the first API call.
        _innerClient = innerClient ?? throw new ArgumentNullException(nameof(innerClient));
        _rand = new Random();
    }

    /// <summary>
    /// NextDouble returns a value in [0, 1), so the check below fails a call with probability one
    /// half. For example, a draw of 0.49 throws, while 0.5 or 0.73 let the call through. The check
    /// runs before the inner client is touched, so a failed call has no side effect on the server.
    /// </summary>
    private void PotentialChaos()
    {
        if (_rand.NextDouble() < 0.5)
        {
            // The error is built entirely in memory: a fixed URL, a fresh HttpResponseMessage with
            // status 424 and no body, and a message. No HTTP request is sent, so code that
            // inspects the exception sees this synthetic response and not one from the real
            // service.
            throw new Dratanor.WebApi.Exceptions.ResponseErrorException(
                "https://grunt.test.chaos.monkey",
                new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.FailedDependency),
                "Chaos reigns");
        }
    }
    
    // IGruntApiClient implementation
    public System.Threading.Tasks.Task AssignAccessRole(IAuthenticationScheme authentication, string entityOwnerId, string entityId, IAssignAccessRoleRequest request) { PotentialChaos(); return _innerClient.AssignAccessRole(authentication, entityOwnerId, entityId, request); }
    /// <summary>
    /// Calls that need no authentication, such as the login and token exchange calls, are subject
    /// to the same 50% failure as authenticated ones.
    /// </summary>
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Authentication.CheckAutoLoginResponse> CheckAutoLogin(global::Grunt.Api.Models.Authentication.CheckAutoLoginRequest query) { PotentialChaos(); return _innerClient.CheckAutoLogin(query); }
    public System.Threading.Tasks.Task<TemplateResponse> CreateTemplateAsync(IAuthenticationScheme authentication, string collectionId, TemplateCreateRequest request) { PotentialChaos(); return _innerClient.CreateTemplateAsync(authentication, collectionId, request); }
    public System.Threading.Tasks.Task<TemplateCollectionResponse> CreateTemplateCollectionAsync(IAuthenticationScheme authentication, TemplateCollectionCreateRequest request) { PotentialChaos(); return _innerClient.CreateTemplateCollectionAsync(authentication, request); }
    public System.Threading.Tasks.Task DeleteTemplateCollection(IAuthenticationScheme authentication, string collectionId) { PotentialChaos(); return _innerClient.DeleteTemplateCollection(authentication, collectionId); }
    public System.Threading.Tasks.Task DeleteTemplate(IAuthenticationScheme authentication, string collectionId, string id) { PotentialChaos(); return _innerClient.DeleteTemplate(authentication, collectionId, id); }
    public System.Threading.Tasks.Task<TemplateDownloadResponse> DownloadTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id) { PotentialChaos(); return _innerClient.DownloadTemplateAsync(authentication, collectionId, id); }
    public System.Threading.Tasks.Task<TemplateThumbnailDownloadResponse> DownloadTemplateThumbnailAsync(IAuthenticationScheme authentication, string collectionId, string id) { PotentialChaos(); return _innerClient.DownloadTemplateThumbnailAsync(authentication, collectionId, id); }
    public System.Threading.Tasks.Task<TemplateDraftResponse> DraftTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplateDraftRequest request) { PotentialChaos(); return _innerClient.DraftTemplateAsync(authentication, collectionId, id, request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Authentication.ExchangeTokenResponse> ExchangeToken(global::Grunt.Api.Models.Authentication.ExchangeTokenRequest request) { PotentialChaos(); return _innerClient.ExchangeToken(request); }
    public System.Threading.Tasks.Task<TemplateResponse> GetTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id) { PotentialChaos(); return _innerClient.GetTemplateAsync(authentication, collectionId, id); }
    public System.Threading.Tasks.Task<TemplateOwnerResponse[]> GetTemplateCollectionsAsync(IAuthenticationScheme authentication, ReleaseVersion version) { PotentialChaos(); return _innerClient.GetTemplateCollectionsAsync(authentication, version); }
    public System.Threading.Tasks.Task<TemplateCollectionUserResponse> GetTemplateCollectionUsersAsync(IAuthenticationScheme authentication, string collectionId) { PotentialChaos(); return _innerClient.GetTemplateCollectionUsersAsync(authentication, collectionId); }
    public System.Threading.Tasks.Task<TemplateVersionResponse> GetTemplateVersionAsync(IAuthenticationScheme authentication, string collectionId, string id) { PotentialChaos(); return _innerClient.GetTemplateVersionAsync(authentication, collectionId, id); }
    /// <summary>
    /// The optional limit and continuationToken are passed on explicitly, so the inner client
    /// receives exactly what the caller gave, including nulls, and not its own defaults.
    /// </summary>
    public System.Threading.Tasks.Task<PagedTemplatesResponse> ListTemplatesAsync(IAuthenticationScheme authentication, string collectionId, int? limit = null, string continuationToken = null) { PotentialChaos(); return _innerClient.ListTemplatesAsync(authentication, collectionId, limit, continuationToken); }
    public System.Threading.Tasks.Task<PagedTemplateVersionsResponse> ListTemplateVersionsAsync(IAuthenticationScheme authentication, string collectionId, string id, int? limit = null, string continuationToken = null) { PotentialChaos(); return _innerClient.ListTemplateVersionsAsync(authentication, collectionId, id, limit, continuationToken); }
    public System.Threading.Tasks.Task MoveTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string newCollectionId) { PotentialChaos(); return _innerClient.MoveTemplateAsync(authentication, collectionId, id, newCollectionId); }
    /// <summary>
    /// Unlike most members, this one takes a BearerAuthentication rather than the general
    /// IAuthenticationScheme, matching the interface signature.
    /// </summary>
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Authentication.PersistentGrantResponse> PersistentGrant(BearerAuthentication authentication, global::Grunt.Api.Models.Authentication.PersistentGrantRequest request) { PotentialChaos(); return _innerClient.PersistentGrant(authentication, request); }
    public System.Threading.Tasks.Task PublishTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, TemplatePublishRequest request) { PotentialChaos(); return _innerClient.PublishTemplateAsync(authentication, collectionId, id, request); }
    public System.Threading.Tasks.Task RemoveAccessRole(IAuthenticationScheme authentication, string ownerId, global::Grunt.Api.Models.AccessControl.AccessContext context, string entityId) { PotentialChaos(); return _innerClient.RemoveAccessRole(authentication, ownerId, context, entityId); }
    public System.Threading.Tasks.Task RenameTemplateAsync(IAuthenticationScheme authentication, string collectionId, string id, string name) { PotentialChaos(); return _innerClient.RenameTemplateAsync(authentication, collectionId, id, name); }
    public System.Threading.Tasks.Task RenameTemplateCollectionAsync(IAuthenticationScheme authentication, string id, string name) { PotentialChaos(); return _innerClient.RenameTemplateCollectionAsync(authentication, id, name); }
    public System.Threading.Tasks.Task<RequestEmailLoginResponse> RequestEmailLogin(RequestEmailLoginRequest request) { PotentialChaos(); return _innerClient.RequestEmailLogin(request); }
    /// <summary>
    /// All eight search arguments are forwarded in the same order, so paging through
    /// continuationToken works as with the inner client. Each page request rolls its own chance of
    /// failure, though.
    /// </summary>
    public System.Threading.Tasks.Task<PagedTemplatesResponse> SearchTemplatesAsync(IAuthenticationScheme authentication, FunctionalList<string> collectionIds, string query, TemplateSortField sortField, TemplateSortOrder sortOrder, TemplateFilterType filterType, int limit, string continuationToken) { PotentialChaos(); return _innerClient.SearchTemplatesAsync(authentication, collectionIds, query, sortField, sortOrder, filterType, limit, continuationToken); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Ai.SlideSuggestionsResponse> SlideSuggestions(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.SlideSuggestionsRequest request) { PotentialChaos(); return _innerClient.SlideSuggestions(authentication, request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Ai.GenerateSlideResponse> GenerateSlide(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.GenerateSlideRequest request) { PotentialChaos(); return _innerClient.GenerateSlide(authentication, request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Ai.SlideReviewResponse> SlideReview(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.SlideReviewRequest request) { PotentialChaos(); return _innerClient.SlideReview(authentication, request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Ai.SlideSolutionsResponse> SlideSolutions(IAuthenticationScheme authentication, global::Grunt.Api.Models.Ai.SlideSolutionsRequest request) { PotentialChaos(); return _innerClient.SlideSolutions(authentication, request); }
    public System.Threading.Tasks.Task<RequestTokenLoginResponse> RequestTokenLogin(IAuthenticationScheme authentication) { PotentialChaos(); return _innerClient.RequestTokenLogin(authentication); }
    public System.Threading.Tasks.Task SubmitFeedback(global::Grunt.Api.Models.Support.SubmitFeedbackRequest request) { PotentialChaos(); return _innerClient.SubmitFeedback(request); }
    public System.Threading.Tasks.Task CreateLicense(global::Grunt.Api.Models.Licenses.CreateLicenseRequest request) { PotentialChaos(); return _innerClient.CreateLicense(request); }
    public System.Threading.Tasks.Task SwitchLicense(IAuthenticationScheme authentication, global::Grunt.Api.Models.Licenses.SwitchLicenseRequest request) { PotentialChaos(); return _innerClient.SwitchLicense(authentication, request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Authentication.IsDomainRegisteredResponse> IsDomainRegistered(global::Grunt.Api.Models.Authentication.IsDomainRegisteredRequest request) { PotentialChaos(); return _innerClient.IsDomainRegistered(request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Authentication.GetWebUserResponse> GetWebUser(IAuthenticationScheme authentication) { PotentialChaos(); return _innerClient.GetWebUser(authentication); }
    /// <summary>
    /// Even this parameterless lookup can throw. A version check through this decorator fails half
    /// the time, like any other call.
    /// </summary>
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Versions.LatestVersionInfo> GetLatestVersionInfo() { PotentialChaos(); return _innerClient.GetLatestVersionInfo(); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Authentication.AccessTokenResponse> GetAccessToken(IAuthenticationScheme authentication) { PotentialChaos(); return _innerClient.GetAccessToken(authentication); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Licenses.GetLicenseResponse> GetLicense(IAuthenticationScheme authentication, global::Grunt.Api.Models.Licenses.GetLicenseRequest query) { PotentialChaos(); return _innerClient.GetLicense(authentication, query); }
    /// <summary>
    /// Logging calls also pass through PotentialChaos, so a log request can throw
    /// ResponseErrorException too.
    /// </summary>
    public System.Threading.Tasks.Task Log(global::Grunt.Api.Models.Logs.LogRequest request) { PotentialChaos(); return _innerClient.Log(request); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Ai.GetServiceUsageResponse> GetServiceUsage(IAuthenticationScheme authentication) { PotentialChaos(); return _innerClient.GetServiceUsage(authentication); }
    public System.Threading.Tasks.Task<global::Grunt.Api.Models.Configurations.ConfigurationResponse> GetConfiguration(IAuthenticationScheme authentication, global::Grunt.Api.Models.Configurations.GetConfigurationRequest request) { PotentialChaos(); return _innerClient.GetConfiguration(authentication, request); }
}
