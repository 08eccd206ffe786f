/*
 * Runs GruntApiClient against a local HTTP server whose canned body and status each test sets,
 * then inspects the single request the server recorded. The first test covers the paged template
 * listing and the authentication headers. The second covers the exception raised when a grant
 * request is refused.
 */
using System.Net;
using Grunt.Api.Client;
using Grunt.Api.Models;
using Grunt.Api.Models.Authentication;
using Xunit;

namespace Dratanor.Tests.WebApi;

/// <summary>
/// The cloud API client against a server on this machine.
/// </summary>
public class GruntApiClientTests
{
    [Fact]
    public async Task ListTemplatesSendsThePageAndTheUserAndReadsTheTemplates()
    {
        using var server = new LocalApiServer
        {
            Body = "{\"templates\":[{\"id\":\"t1\",\"collectionId\":\"c 1\",\"name\":\"Deck\",\"type\":\"SlidePointer\",\"author\":\"Ann\"," +
                   "\"createdAt\":\"2024-01-02T03:04:05+00:00\",\"updatedAt\":\"2024-02-02T03:04:05+00:00\",\"updatedBy\":\"Bo\",\"width\":1280,\"height\":720}],\"continuationToken\":\"p2\"}"
        };
        // The trailing slash on the base address keeps the client's relative request paths under
        // the server's root.
        var client = new GruntApiClient(new HttpClient { BaseAddress = new Uri(server.BaseUrl + "/") });

        var page = await client.ListTemplatesAsync(new FingerprintAuthentication("a@b.test", "FP"), "c 1", pageSize: 48, continuationToken: "p1");

        Assert.Equal("p2", page.ContinuationToken);
        var template = Assert.Single(page.Templates);
        Assert.Equal(("t1", TemplateType.SlidePointer, 1280), (template.Id, template.Type, template.Width));
        var request = Assert.Single(server.Requests);
        // The collection id "c 1" is escaped to c%201 in the path, and the page size and
        // continuation token travel as query parameters.
        Assert.Equal("/api/v1/collections/c%201/templates?pageSize=48&continuationToken=p1", request.PathAndQuery);
        // FingerprintAuthentication sends its two values as the X-Email and X-Fingerprint headers.
        Assert.Equal(("a@b.test", "FP"), (request.Headers["X-Email"], request.Headers["X-Fingerprint"]));
    }

    [Fact]
    public async Task AForbiddenGrantNamesItsStatus()
    {
        using var server = new LocalApiServer { Status = HttpStatusCode.Forbidden };
        var client = new GruntApiClient(new HttpClient { BaseAddress = new Uri(server.BaseUrl + "/") });

        var error = await Assert.ThrowsAsync<HttpRequestException>(() => client.PersistentGrant(new BearerAuthentication("tok"), new PersistentGrantRequest("FP", "client")));

        // The Microsoft sign-in creates a licence when the grant fails with this status.
        Assert.Contains("403 (Forbidden)", error.Message);
        // BearerAuthentication puts the token in the Authorization header with the Bearer scheme,
        // even on a request that fails.
        Assert.Equal("Bearer tok", Assert.Single(server.Requests).Headers["Authorization"]);
    }
}
