/*
 * Sends log entries to the public API. The constructor points an HttpClient at the configured base
 * address, wraps it in a GruntApiClient, and gives an AggregatingLogSender a delegate that posts
 * each request with its authentication. Write builds a LogRequest from the package and from
 * environment details. When a LogAuthenticationState was supplied, the request also carries the
 * identity that state captures at that moment.
 */
using System.Net.Http;
using System.Globalization;
using Dratanor.Logging;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Decorators;
using Dratanor.Oak.Core.Environment;
using Grunt.PublicApi.Client;
using Grunt.PublicApi.Contracts.Logs;
using IEnvironment = Dratanor.Oak.Core.Environment.IEnvironment;

namespace Dratanor.Oak.Core;

public class WebLog : ILog, IDisposable
{
    private readonly IEnvironment _environment;
    private readonly AggregatingLogSender _sender;
    private readonly HttpClient _httpClient;
    private readonly LogAuthenticationState? _authenticationState;

    public WebLog(IEnvironment environment, IHttpClientFactory httpClientFactory, Configuration.IConfiguration configuration, LogAuthenticationState? authenticationState = null)
    {
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
        _authenticationState = authenticationState;

        _httpClient = httpClientFactory.Create();
        _httpClient.BaseAddress = configuration.PublicApiBaseUri;
        _httpClient.Timeout = TimeSpan.FromSeconds(15);

        var client = new GruntApiClient(_httpClient);
        _sender = new AggregatingLogSender((request, authentication) => client.Log(authentication, request));
    }

    public void Dispose()
    {
        // The sender's delegate reaches _httpClient through the API client, so the sender is
        // disposed before the client.
        _sender.Dispose();
        _httpClient.Dispose();
    }

    public void Write(LogEntryPackage package)
    {
        var culture = CultureInfo.CurrentCulture;
        var cultureUI = CultureInfo.CurrentUICulture;

        try
        {
            // The request is built under the invariant culture, so the values sent do not depend
            // on the user's settings; the finally block restores both cultures.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;

            AppVersion appVersion = _environment.GetCurrentVersion();

            var request = new LogRequest(
                package.LogEntry.Body,
                package.StackTrace,
                appVersion.ToPublicApiReleaseVersion(),
                _environment.Architecture.ToString(),
                package.LogEntry.Summary,
                package.LogType,
                _environment.ClientId,
                _environment.GetSessionId(),
                1);

            // Authentication is captured on each write, so a later sign-in applies without
            // rebuilding the log; with no authentication state it is null.
            _sender.Write(request, _authenticationState?.Capture());
        }
        catch
        {
            // do not log to avoid recursion
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = cultureUI;
        }
    }
}
