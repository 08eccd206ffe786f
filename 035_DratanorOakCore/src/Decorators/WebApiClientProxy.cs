/*
 * Presents a single web API client that is created on demand. The first call to any member asks
 * the injected factory for a client, and every later call on this proxy goes to that same
 * instance. Every interface member forwards through GetActiveClient with its arguments unchanged.
 * Dispose releases the created client if it is disposable and does nothing if no call was ever
 * made, so disposing an unused proxy never builds a client.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core.Decorators
{
    public sealed class WebApiClientProxy : IWebApiClient, IDisposable
    {
        /// <summary>
        /// A Lazy built with only a value factory uses its thread-safe default mode, so concurrent
        /// first calls still run the factory once and share one client.
        /// </summary>
        private readonly Lazy<IWebApiClient> _client;

        public WebApiClientProxy(IWebApiClientFactory webApiClientFactory)
        {
            // Only the factory delegate is stored; the constructor does not call it, so building
            // the proxy creates no HTTP client.
            _client = new Lazy<IWebApiClient>(webApiClientFactory.Create);
        }

        /// <summary>
        /// Every member goes through here. If the factory throws, Lazy in this mode keeps that
        /// exception and rethrows it on each later call instead of retrying.
        /// </summary>
        private IWebApiClient GetActiveClient() => _client.Value;

        /// <summary>
        /// Like all members, this returns the created client's task as is, so faults come from that
        /// client, not from the proxy.
        /// </summary>
        public Task<AuthenticationIdentity> Authenticate(string token)
        {
            return GetActiveClient().Authenticate(token);
        }

        public Task<DateTime> AvailabilityCheck()
        {
            return GetActiveClient().AvailabilityCheck();
        }

        public Task<AutoLoginResult> CheckAutoLogin(PartialPasswordToken token)
        {
            return GetActiveClient().CheckAutoLogin(token);
        }

        /// <summary>
        /// The proxy adds no version logic; the reply is whatever the created client returns.
        /// </summary>
        public Task<IVersionResult> CheckVersion(string fingerprint,
                                                 ReleaseVersion version,
                                                 string architecture,
                                                 string email)
        {
            return GetActiveClient().CheckVersion(fingerprint, version, architecture, email);
        }

        public Task CreateReaderLicense(string email, string fingerprint)
        {
            return GetActiveClient().CreateReaderLicense(email, fingerprint);
        }

        public Task<PartialPasswordToken> CreateToolsLicense(string email)
        {
            return GetActiveClient().CreateToolsLicense(email);
        }

        public Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName = null, string lastName = null)
        {
            return GetActiveClient().CreateTrialLicense(email, firstName, lastName);
        }

        public void Dispose()
        {
            // Checking IsValueCreated first matters, because reading Value would otherwise run the
            // factory just to dispose its result.
            if (_client.IsValueCreated)
            {
                // The interface alone does not require disposal, so a created client that does not
                // implement IDisposable is left as is.
                if (_client.Value is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Search, slide generation and resource fetch add no retry or fallback here; a failure
        /// from the created client reaches the caller unchanged.
        /// </summary>
        public Task<RemoteResourceQueryResult> FindRemoteResources(string email,
                                                                   ReleaseVersion version,
                                                                   string fingerprint,
                                                                   string searchTerm,
                                                                   RemoteResourceType resourceType)
        {
            return GetActiveClient().FindRemoteResources(email, version, fingerprint, searchTerm, resourceType);
        }

        public Task<string> GenerateSlide(string email, ReleaseVersion version, string fingerprint, SlideGenerationModel model, string state, string data)
        {
            return GetActiveClient().GenerateSlide(email, version, fingerprint, model, state, data);
        }

        public Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version)
        {
            return GetActiveClient().GetConfigurations(email, fingerprint, version);
        }

        public Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version)
        {
            return GetActiveClient().GetLicense(email, fingerprint, version);
        }

        public Task<RemoteResourceResult> GetRemoteResource(string email,
                                                            ReleaseVersion version,
                                                            string fingerprint,
                                                            string identifier)
        {
            return GetActiveClient().GetRemoteResource(email, version, fingerprint, identifier);
        }

        public Task<UserGuideResult> GetUserGuide(string email, string fingerprint, ReleaseVersion version)
        {
            return GetActiveClient().GetUserGuide(email, fingerprint, version);
        }

        public Task<PersistentGrantResult> PersistentGrant(AuthenticationIdentity identity, string fingerprint)
        {
            return GetActiveClient().PersistentGrant(identity, fingerprint);
        }

        public Task ReportUserGuide(string email, string fingerprint, string[] consumed)
        {
            return GetActiveClient().ReportUserGuide(email, fingerprint, consumed);
        }

        public Task<PartialPasswordToken> RequestEmailLogin(string emailAddress)
        {
            return GetActiveClient().RequestEmailLogin(emailAddress);
        }

        public Task<PartialPasswordToken> RequestTokenLogin(string email, string fingerprint)
        {
            return GetActiveClient().RequestTokenLogin(email, fingerprint);
        }

        public Task ScoreRemoteResource(string email,
                                        ReleaseVersion version,
                                        string fingerprint,
                                        string identifier,
                                        IDictionary<string, string> metadata)
        {
            return GetActiveClient().ScoreRemoteResource(email, version, fingerprint, identifier, metadata);
        }

        public Task SendFeedback(Feedback feedback, string email, ReleaseVersion version)
        {
            return GetActiveClient().SendFeedback(feedback, email, version);
        }

        /// <summary>
        /// The optional arguments are passed on explicitly, so the created client gets the caller's
        /// values or null, never its own defaults.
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
            return GetActiveClient().SendLog(body, stacktrace, version, summary, user, architecture, sessionId, logType, clientId);
        }

        public Task SetReleaseTrack(string email, string fingerprint, ReleaseTrackType releaseTrack)
        {
            return GetActiveClient().SetReleaseTrack(email, fingerprint, releaseTrack);
        }

        public Task StartTrial(string email, string fingerprint)
        {
            return GetActiveClient().StartTrial(email, fingerprint);
        }

        /// <summary>
        /// Like every other member, metric tracking creates the client if it is the first call made
        /// on the proxy.
        /// </summary>
        public Task TrackSoftwareMetric(ISoftwareMetric softwareMetric)
        {
            return GetActiveClient().TrackSoftwareMetric(softwareMetric);
        }
    }
}
