/*
 * Runs WebApiClient against a local HTTP server with a fixed API key and checks both the request
 * it sends and how each kind of response is turned into a result or an exception. A success body
 * is parsed into a model, and a refusal carries its status code. A refused e-mail login carries
 * the message from its JSON body, and a server that cannot be reached becomes
 * ServerConnectionException.
 */
using System.Net;
using System.Web;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.WebApi;

/// <summary>
/// The web API client against a server on this machine, at the base URL a setting would name.
/// </summary>
public class WebApiClientTests
{
    /// <summary>
    /// Shared release version for the calls that take one; the licence test expects its string form
    /// as the versionId parameter.
    /// </summary>
    private static readonly ReleaseVersion s_version = ReleaseVersion.Parse("2024.3-r0-4005");

    [Fact]
    public async Task GetLicenseSendsTheUserAndReadsTheLicense()
    {
        using var server = new LocalApiServer
        {
            Body = "{\"type\":\"license\",\"capabilities\":36,\"renewBefore\":1900000000,\"signature\":\"c2ln\",\"unit\":{\"type\":\"personal-trial\",\"expires\":638000000000000000}}"
        };
        // The client takes the HttpClient, the server's base URL and the API key, which the test
        // expects as the X-Api-Key header.
        using var client = new WebApiClient(new HttpClient(), server.BaseUrl, "key-1");

        var license = await client.GetLicense("a@b.test", "FP 1", s_version);

        Assert.Equal(LicenseCapability.Export | LicenseCapability.Edit, license.Capabilities);
        Assert.Equal(new PersonalTrialLicenseUnitInformation(new DateTime(638000000000000000, DateTimeKind.Utc)), license.Unit);
        var request = Assert.Single(server.Requests);
        Assert.Equal("GET", request.Method);
        Assert.Equal("key-1", request.Headers["X-Api-Key"]);
        // The path and query are joined to a dummy absolute host only so that Uri and
        // ParseQueryString can split and unescape the query; this is how the space in the
        // fingerprint is compared.
        var query = HttpUtility.ParseQueryString(new Uri("http://h" + request.PathAndQuery).Query);
        Assert.StartsWith("/api/v2/license?", request.PathAndQuery);
        Assert.Equal(("a@b.test", "FP 1", s_version.ToString()), (query["email"], query["fingerprint"], query["versionId"]));
    }

    [Fact]
    public async Task PersistentGrantSendsTheBearerTokenAndSplitsTheKey()
    {
        // The key in the body is two parts joined by a slash, and the grant is expected to hold
        // the first part, K42, as its key and FP as its fingerprint.
        using var server = new LocalApiServer { Body = "{\"email\":\"a@b.test\",\"name\":\"Ann\",\"key\":\"K42/FP\"}" };
        using var client = new WebApiClient(new HttpClient(), server.BaseUrl, "key-1");

        var grant = await client.PersistentGrant(new AuthenticationIdentity("tok"), "FP");

        Assert.Equal(new PersistentGrantResult("a@b.test", "FP", "K42", "Ann"), grant);
        Assert.Equal("Bearer tok", Assert.Single(server.Requests).Headers["Authorization"]);
    }

    [Fact]
    public async Task ARefusalCarriesTheStatusCode()
    {
        using var server = new LocalApiServer { Status = HttpStatusCode.NotFound, Body = "gone" };
        using var client = new WebApiClient(new HttpClient(), server.BaseUrl, "key-1");

        // A 404 with a plain-text body is raised as ResponseErrorException carrying the numeric
        // status code.
        var error = await Assert.ThrowsAsync<ResponseErrorException>(() => client.GetRemoteResource("a@b.test", s_version, "FP", "missing"));

        Assert.Equal(404, error.ResponseStatusCode);
    }

    [Fact]
    public async Task ARefusedEmailLoginCarriesTheServersMessage()
    {
        // For a 400 on the e-mail login request, the test expects AutoLoginException with the
        // Message read from the JSON body.
        using var server = new LocalApiServer { Status = HttpStatusCode.BadRequest, Body = "{\"Message\":\"Unknown e-mail\"}" };
        using var client = new WebApiClient(new HttpClient(), server.BaseUrl, "key-1");

        var error = await Assert.ThrowsAsync<AutoLoginException>(() => client.RequestEmailLogin("x@y.test"));

        Assert.Equal("Unknown e-mail", error.Message);
    }

    [Fact]
    public async Task AServerThatCannotBeReachedIsAConnectionFailure()
    {
        string baseUrl;
        // The server is disposed before the client is built, and the test relies on nothing
        // listening at that URL afterwards.
        using (var server = new LocalApiServer())
        {
            baseUrl = server.BaseUrl;
        }
        using var client = new WebApiClient(new HttpClient(), baseUrl, "key-1");

        await Assert.ThrowsAsync<ServerConnectionException>(() => client.StartTrial("a@b.test", "FP"));
    }
}
