/*
 * Wraps another web API client and forwards each call to it unchanged, except CheckVersion, which
 * answers locally and never contacts the inner client. Because that answer is built without the
 * inner client, version checks keep succeeding even when the service is unreachable. Every other
 * call still depends on the inner client for both its result and its faults.
 */
using System.Threading.Tasks;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;

using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Decorators
{
    /// <summary>
    /// Disable any 'check for more' and instead always return VersionUpToDateResult
    /// result.
    /// </summary>
    public class WebApiClientNoVersionDecorator : IWebApiClient
    {
        /// <summary>
        /// The wrapped client; null is rejected in the constructor, so forwarding calls never have
        /// to check it.
        /// </summary>
        private readonly IWebApiClient _innerClient;

        public WebApiClientNoVersionDecorator(IWebApiClient innerClient)
        {
            // Throwing here rather than on first use makes a missing client fail when the
            // decorator is built.
            _innerClient = innerClient ?? throw new ArgumentNullException(nameof(innerClient));
        }

        #region IWebApiClient

        /// <summary>
        /// Authentication and login calls go straight through, so their results and faults are the
        /// inner client's own.
        /// </summary>
        public Task<AuthenticationIdentity> Authenticate(string token)
        {
            return _innerClient.Authenticate(token);
        }

        public Task<DateTime> AvailabilityCheck()
        {
            return _innerClient.AvailabilityCheck();
        }

        public Task<AutoLoginResult> CheckAutoLogin(PartialPasswordToken token)
        {
            return _innerClient.CheckAutoLogin(token);
        }

        /// <summary>
        /// None of the four arguments is read, so an empty fingerprint or a null version still gets
        /// the up-to-date reply.
        /// </summary>
        public Task<IVersionResult> CheckVersion(string fingerprint,
                                                 ReleaseVersion version,
                                                 string architecture,
                                                 string email)
        {
            // The reply is always up to date, on the Stable track with no group policy,
            // whatever version or track the caller is on. It comes back as an already completed
            // task.
            return Task.FromResult<IVersionResult>(new VersionUpToDateResult(ReleaseTrackType.Stable,
                                                                             ReleaseTrackGroupPolicy.None));
        }

        /// <summary>
        /// License creation is forwarded as is; this decorator adds no checks of its own to the
        /// email or fingerprint.
        /// </summary>
        public Task CreateReaderLicense(string email, string fingerprint)
        {
            return _innerClient.CreateReaderLicense(email, fingerprint);
        }

        public Task<PartialPasswordToken> CreateToolsLicense(string email)
        {
            return _innerClient.CreateToolsLicense(email);
        }

        public Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName = null, string lastName = null)
        {
            return _innerClient.CreateTrialLicense(email, firstName, lastName);
        }

        /// <summary>
        /// Remote resource searches are forwarded with all five arguments in the same order.
        /// </summary>
        public Task<RemoteResourceQueryResult> FindRemoteResources(string email,
                                                                   ReleaseVersion version,
                                                                   string fingerprint,
                                                                   string searchTerm,
                                                                   RemoteResourceType resourceType)
        {
            return _innerClient.FindRemoteResources(email, version, fingerprint, searchTerm, resourceType);
        }

        /// <summary>
        /// Slide generation is always forwarded here, with no random failure and no local answer.
        /// </summary>
        public Task<string> GenerateSlide(string email, ReleaseVersion version, string fingerprint, SlideGenerationModel model, string state, string data)
        {
            return _innerClient.GenerateSlide(email, version, fingerprint, model, state, data);
        }

        /// <summary>
        /// Configuration, license and user-guide requests all pass through with their arguments
        /// unchanged.
        /// </summary>
        public Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version)
        {
            return _innerClient.GetConfigurations(email, fingerprint, version);
        }

        public Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version)
        {
            return _innerClient.GetLicense(email, fingerprint, version);
        }

        public Task<RemoteResourceResult> GetRemoteResource(string email,
                                                            ReleaseVersion version,
                                                            string fingerprint,
                                                            string identifier)
        {
            return _innerClient.GetRemoteResource(email, version, fingerprint, identifier);
        }

        public Task<UserGuideResult> GetUserGuide(string email, string fingerprint, ReleaseVersion version)
        {
            return _innerClient.GetUserGuide(email, fingerprint, version);
        }

        /// <summary>
        /// The identity object is forwarded as received; this decorator neither reads nor alters
        /// it.
        /// </summary>
        public Task<PersistentGrantResult> PersistentGrant(AuthenticationIdentity identity, string fingerprint)
        {
            return _innerClient.PersistentGrant(identity, fingerprint);
        }

        public Task ReportUserGuide(string email, string fingerprint, string[] consumed)
        {
            return _innerClient.ReportUserGuide(email, fingerprint, consumed);
        }

        public Task<PartialPasswordToken> RequestEmailLogin(string emailAddress)
        {
            return _innerClient.RequestEmailLogin(emailAddress);
        }

        public Task<PartialPasswordToken> RequestTokenLogin(string email, string fingerprint)
        {
            return _innerClient.RequestTokenLogin(email, fingerprint);
        }

        public Task ScoreRemoteResource(string email,
                                        ReleaseVersion version,
                                        string fingerprint,
                                        string identifier,
                                        IDictionary<string, string> metadata)
        {
            return _innerClient.ScoreRemoteResource(email, version, fingerprint, identifier, metadata);
        }

        public Task SendFeedback(Feedback feedback, string email, ReleaseVersion version)
        {
            return _innerClient.SendFeedback(feedback, email, version);
        }

        /// <summary>
        /// Every optional argument is passed on explicitly, so the inner client receives the
        /// caller's values, or null for any left out, rather than falling back on its own defaults.
        /// </summary>
        public Task SendLog(string body,
                            string stacktrace,
                            ReleaseVersion version,
                            string summary = null,
                            string user = null,
                            string architecture = null,
                            string sessionId = null,
                            string logType = null,
                            string clientId = null)
        {
            return _innerClient.SendLog(body, stacktrace, version, summary, user, architecture, sessionId, logType, clientId);
        }

        /// <summary>
        /// Setting a track still reaches the inner client, yet CheckVersion here keeps reporting
        /// Stable, so its reply need not match the track just set.
        /// </summary>
        public Task SetReleaseTrack(string email, string fingerprint, ReleaseTrackType releaseTrack)
        {
            return _innerClient.SetReleaseTrack(email, fingerprint, releaseTrack);
        }

        public Task StartTrial(string email, string fingerprint)
        {
            return _innerClient.StartTrial(email, fingerprint);
        }

        public Task TrackSoftwareMetric(ISoftwareMetric softwareMetric)
        {
            return _innerClient.TrackSoftwareMetric(softwareMetric);
        }

        #endregion
    }
}
