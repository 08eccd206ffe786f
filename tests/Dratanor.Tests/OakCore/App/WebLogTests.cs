/*
 * Checks that WebLog posts log entries to the public API address taken from the feature flags. An
 * entry written twice reaches the server as a single request carrying a count of 2. A recording
 * HttpMessageHandler captures each request's address and body, and a factory hands it to WebLog
 * inside every client it builds. The Environment class supplies fixed identity and version values,
 * and VersionCheckTests reuses it.
 */
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Logging.LogEntries;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;
using Xunit;
using ArchitectureType = Dratanor.Oak.Core.StateMachine.Models.ArchitectureType;
using IHttpClientFactory = Dratanor.Oak.Core.Decorators.IHttpClientFactory;

namespace Dratanor.Tests.OakCore.App;

public class WebLogTests
{
    [Fact]
    public async Task EntriesGoToThePublicApiAndARepeatedEntryIsSentOnceWithItsCount()
    {
        var handler = new Recorder();
        var settings = new RuntimeConfiguration(new IntegrationTestKeyValueStore());
        await settings.Preload(CancellationToken.None);
        var configuration = new MainConfiguration(new Flags(), CloudConfiguration.Load(), settings);

        // The requests are read only after the log is disposed, so the assertions see everything
        // WebLog sent during its lifetime.
        using (var log = new WebLog(new Environment(), new Factory(handler), configuration))
        {
            for (var i = 0; i < 2; i++)
            {
                log.Write(new LogEntryPackage(new SimpleLogEntry("Chart failed", "details")));
            }
        }

        var request = Assert.Single(handler.Requests);
        Assert.Equal("http://localhost/v1/logs", request.Uri);
        using var body = JsonDocument.Parse(request.Body);
        Assert.Equal("Chart failed", body.RootElement.GetProperty("summary").GetString());
        Assert.Equal(2, body.RootElement.GetProperty("count").GetInt32());
        // The year 2025 in the body comes from Environment.GetCurrentVersion.
        Assert.Equal(2025, body.RootElement.GetProperty("version").GetProperty("versionNumber").GetProperty("year").GetInt32());
    }

    private sealed class Flags : IFeatureFlagConfiguration
    {
        /// <summary>
        /// No flag has a boolean value here; only PublicApiBaseUri is given a string.
        /// </summary>
        public bool? IsEnabled(string key) => null;

        public string? GetString(string key) => key == "PublicApiBaseUri" ? "http://localhost/" : null;

        public IEnumerable<FeatureFlagSource> GetSources() => [];
    }

    private sealed class Recorder : HttpMessageHandler
    {
        public List<(string Uri, string Body)> Requests { get; } = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Records the address and the body text of every request, then answers 200 OK to all
            // of them.
            Requests.Add((request.RequestUri!.ToString(), await request.Content!.ReadAsStringAsync(cancellationToken)));
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }

    private sealed class Factory(HttpMessageHandler handler) : IHttpClientFactory
    {
        /// <summary>
        /// With disposeHandler false, WebLog can dispose each client it creates while the shared
        /// Recorder stays alive and keeps collecting requests.
        /// </summary>
        public HttpClient Create() => new(handler, disposeHandler: false);
    }

    /// <summary>
    /// Gives fixed values to the code under test: version 2025.4 revision 0, build 4100, client
    /// "client", fingerprint "machine" and session "session". GetStoredLicense returns null and
    /// both setters do nothing.
    /// </summary>
    internal sealed class Environment : IEnvironment
    {
        public ArchitectureType Architecture => ArchitectureType.X64;
        public UpdateStrategy AllowUpdates => UpdateStrategy.Manual;
        public string ClientId => "client";
        public InstallerVariant InstallerVariant => InstallerVariant.Pro;
        public bool InstalledPerMachine => false;
        public string SystemContentFolder => "";
        public string UserContentFolder => "";
        public IEnumerable<string> GetContentFolders() => [];
        public AppVersion GetCurrentVersion() => new(2025, 4, "r", 0, 4100);
        public string GetMachineFingerprint() => "machine";
        public ReleaseTrackType GetReleaseTrack() => ReleaseTrackType.Stable;
        public string GetSessionId() => "session";
        public StoredLicenseData GetStoredLicense() => null!;
        public Maybe<string> GetUserContentFolder() => Maybe<string>.Empty;
        public void SetReleaseTrack(ReleaseTrackType track) { }
        public void StoreLicense(StoredLicenseData licenseData) { }
    }
}
