/*
 * Wraps another IWebApiClient and forwards every call unchanged except CheckVersion. CheckVersion
 * never reaches the inner client and always answers that the version is up to date on the Stable
 * track with no group policy. Code that asks whether to update or switch tracks through this
 * client therefore never sees a newer version, whatever fingerprint, version, architecture or
 * email it sends. The only state is the inner client, so it can sit in a chain with other
 * IWebApiClient decorators.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;
using Dratanor.WebApi.Models.Ai;

namespace Dratanor.Oak.Composition.Decorators
{
    /// <summary>
    /// Not sealed, so a subclass can reuse the forwarding, but it cannot change CheckVersion,
    /// because none of the members are virtual.
    /// </summary>
    public class WebApiClientNoVersionDecorator : IWebApiClient
    {
        private readonly IWebApiClient _innerClient;

        public WebApiClientNoVersionDecorator(IWebApiClient innerClient)
        {
            // Rejects a missing inner client up front, since every member except CheckVersion uses
            // it with no further check.
            _innerClient = innerClient ?? throw new ArgumentNullException(nameof(innerClient));
        }

        public Task<AuthenticationIdentity> Authenticate(string token)
            => _innerClient.Authenticate(token);

        public Task<AutoLoginResult> CheckAutoLogin(PartialPasswordToken token)
            => _innerClient.CheckAutoLogin(token);

        /// <summary>
        /// All four arguments are ignored, so null or empty values give the same answer.
        /// Task.FromResult hands back an already completed task. The cast is needed because
        /// Task&lt;T&gt; is invariant: without it the call would build a
        /// Task&lt;VersionUpToDateResult&gt;, which does not convert to Task&lt;IVersionResult&gt;.
        /// </summary>
        public Task<IVersionResult> CheckVersion(string fingerprint, ReleaseVersion version, string architecture, string email)
            => Task.FromResult((IVersionResult)new VersionUpToDateResult(ReleaseTrackType.Stable, ReleaseTrackGroupPolicy.None));

        public Task CreateReaderLicense(string email, string fingerprint)
            => _innerClient.CreateReaderLicense(email, fingerprint);

        public Task<PartialPasswordToken> CreateToolsLicense(string email)
            => _innerClient.CreateToolsLicense(email);

        public Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName = null, string lastName = null)
            => _innerClient.CreateTrialLicense(email, firstName, lastName);

        public Task<RemoteResourceQueryResult> FindRemoteResources(string email, ReleaseVersion version,
            string fingerprint, string searchTerm, RemoteResourceType resourceType)
            => _innerClient.FindRemoteResources(email, version, fingerprint, searchTerm, resourceType);

        public Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version)
            => _innerClient.GetConfigurations(email, fingerprint, version);

        public Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version)
            => _innerClient.GetLicense(email, fingerprint, version);

        public Task<RemoteResourceResult> GetRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier)
            => _innerClient.GetRemoteResource(email, version, fingerprint, identifier);

        public Task<UserGuideResult> GetUserGuide(string email, string fingerprint, ReleaseVersion version)
            => _innerClient.GetUserGuide(email, fingerprint, version);

        public Task<PersistentGrantResult> PersistentGrant(AuthenticationIdentity identity, string fingerprint)
            => _innerClient.PersistentGrant(identity, fingerprint);

        public Task ReportUserGuide(string email, string fingerprint, string[] consumed)
            => _innerClient.ReportUserGuide(email, fingerprint, consumed);

        public Task<PartialPasswordToken> RequestEmailLogin(string emailAddress)
            => _innerClient.RequestEmailLogin(emailAddress);

        public Task<PartialPasswordToken> RequestTokenLogin(string email, string fingerprint)
            => _innerClient.RequestTokenLogin(email, fingerprint);

        public Task<string> GenerateSlide(string email, ReleaseVersion version, string fingerprint, SlideGenerationModel model, string state, string data)
            => _innerClient.GenerateSlide(email, version, fingerprint, model, state, data);

        public Task<DateTime> AvailabilityCheck()
            => _innerClient.AvailabilityCheck();

        public Task ScoreRemoteResource(string email, ReleaseVersion version, string fingerprint,
            string identifier, IDictionary<string, string> metadata)
            => _innerClient.ScoreRemoteResource(email, version, fingerprint, identifier, metadata);

        public Task SendFeedback(Feedback feedback, string email, ReleaseVersion version)
            => _innerClient.SendFeedback(feedback, email, version);

        public Task SendLog(string body, string stacktrace, ReleaseVersion version, string summary = null,
            string user = null, string architecture = null, string sessionId = null, string logType = null,
            string clientId = null)
            => _innerClient.SendLog(body, stacktrace, version, summary, user,
                architecture, sessionId, logType, clientId);

        /// <summary>
        /// Still forwarded, so a track change reaches the inner client even though CheckVersion
        /// keeps reporting Stable.
        /// </summary>
        public Task SetReleaseTrack(string email, string fingerprint, ReleaseTrackType releaseTrack)
            => _innerClient.SetReleaseTrack(email, fingerprint, releaseTrack);

        public Task StartTrial(string email, string fingerprint)
            => _innerClient.StartTrial(email, fingerprint);

        public Task TrackSoftwareMetric(ISoftwareMetric softwareMetric)
            => _innerClient.TrackSoftwareMetric(softwareMetric);
    }
}
