/*
 * At startup, pings the public API once to check connectivity. Any failure is logged with a hint
 * about network allow-listing instead of being rethrown.
 */
using System.Net.Http;
using Dratanor.Logging;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Decorators;

namespace Dratanor.Oak.Core.Services;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

public sealed class PublicApiConnectivityCheck : IPublicApiConnectivityCheck
{
    /// <summary>
    /// Each ping gets its own 10-second HttpClient timeout, separate from the caller's cancellation
    /// token.
    /// </summary>
    private static readonly TimeSpan s_timeout = TimeSpan.FromSeconds(10);
    private readonly Uri _pingEndpoint;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger _logger;

    public PublicApiConnectivityCheck(IHttpClientFactory httpClientFactory, ILogger logger, IConfiguration configuration)
    {
        _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Standard Uri resolution replaces the last path segment when the base has no trailing
        // slash. A base ending in "/v1/" gives "/v1/api/ping", but one ending in "/v1" gives
        // "/api/ping".
        _pingEndpoint = new Uri(configuration.PublicApiBaseUri, "api/ping");
    }

    public async Task CheckAsync(CancellationToken cancellationToken)
    {
        try
        {
            using var httpClient = _httpClientFactory.Create();
            httpClient.Timeout = s_timeout;

            // ResponseHeadersRead completes once the headers arrive, because only the status code
            // is checked and the body is not needed.
            using var _ = await httpClient.GetAsync(_pingEndpoint, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            _.EnsureSuccessStatusCode();
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            // No connectivity summary if the operation timed out due to the user canceling the startup task
        }
        catch (Exception e)
        {
            // An HttpClient timeout also reaches this catch, because the caller's token was not
            // cancelled. Non-success status codes land here as well.
            _logger.Log(new InvalidOperationException($"The startup connectivity check for '{_pingEndpoint}' failed. The {_pingEndpoint.Host} domain may need to be allowed by the network.", e));
        }
    }
}
