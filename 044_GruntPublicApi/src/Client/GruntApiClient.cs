using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Grunt.Api.Models.Authentication;
using Grunt.PublicApi.Contracts.Logs;

namespace Grunt.PublicApi.Client;

/// <summary>
/// The public API over an HttpClient whose BaseAddress the configuration sets. Bodies are JSON
/// with camel-case names; a status that is no success throws HttpRequestException.
/// </summary>
public sealed class GruntApiClient
{
    private static readonly JsonSerializerOptions s_json = new(JsonSerializerDefaults.Web);

    private readonly HttpClient _client;

    public GruntApiClient(HttpClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// Sends a log entry, as the signed-in user when an authentication is given.
    /// </summary>
    public async Task Log(IAuthenticationScheme? authentication, LogRequest request)
    {
        using var message = new HttpRequestMessage(HttpMethod.Post, "v1/logs")
        {
            Content = JsonContent.Create(request, options: s_json)
        };
        authentication?.Apply(message);

        using var response = await _client.SendAsync(message).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
    }
}
