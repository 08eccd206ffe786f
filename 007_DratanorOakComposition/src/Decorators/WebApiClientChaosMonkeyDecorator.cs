/*
 * Wraps another IWebApiClient and passes every call straight through, except FindRemoteResources
 * and GetRemoteResource, which fail on about half of their calls. The decorator's only state is
 * the inner client and one Random. Both failing methods draw from that same Random, so their
 * outcomes come from one shared sequence. A failure is thrown directly from the method rather than
 * returned as a faulted task. Callers therefore see the ResponseErrorException at the call site,
 * even before they await anything, and the inner client is not called at all.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;
using HttpResponse = System.Net.Http.HttpResponseMessage;
using Url = System.Net.HttpStatusCode;
using Dratanor.WebApi.Models.Ai;

namespace Dratanor.Oak.Composition.Decorators
{
    public sealed class WebApiClientChaosMonkeyDecorator : IWebApiClient
    {
        private readonly IWebApiClient _innerClient;
        /// <summary>
        /// Created once per decorator with the default seed. Two decorators built in the same
        /// program will not produce the same pattern of failures on purpose.
        /// </summary>
        private readonly Random _rand;

        public WebApiClientChaosMonkeyDecorator(IWebApiClient innerClient)
        {
            // Fails at construction, so the pass-through members never have to check for a null
            // inner client.
            _innerClient = innerClient ?? throw new ArgumentNullException(nameof(innerClient));
            _rand = new Random();
        }

        public Task<AuthenticationIdentity> Authenticate(string token)
            => _innerClient.Authenticate(token);

        public Task<AutoLoginResult> CheckAutoLogin(PartialPasswordToken token)
            => _innerClient.CheckAutoLogin(token);

        public Task<IVersionResult> CheckVersion(string fingerprint, ReleaseVersion version, string architecture, string email)
            => _innerClient.CheckVersion(fingerprint, version, architecture, email);

        public Task CreateReaderLicense(string email, string fingerprint)
            => _innerClient.CreateReaderLicense(email, fingerprint);

        public Task<PartialPasswordToken> CreateToolsLicense(string email)
            => _innerClient.CreateToolsLicense(email);

        public Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName = null, string lastName = null)
            => _innerClient.CreateTrialLicense(email, firstName, lastName);

        public Task<RemoteResourceQueryResult> FindRemoteResources(string email, ReleaseVersion version,
            string fingerprint, string searchTerm, RemoteResourceType resourceType)
        {
            // NextDouble returns a value in [0, 1), and the call is forwarded only when that value
            // is strictly above 0.5. For example, 0.73 forwards, while 0.5 and 0.12 both throw, so
            // failures are very slightly more likely than successes.
            if (_rand.NextDouble() > .5)
                return _innerClient.FindRemoteResources(email, version, fingerprint, searchTerm, resourceType);
            // The Url alias is HttpStatusCode, so this builds a response carrying status 424. The
            // address string is fixed text placed in the exception, and no request is sent to it.
            throw new ResponseErrorException("https://grunt.test.chaos.monkey", new HttpResponse((Url)424), "chaos reigns");
        }

        public Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version)
            => _innerClient.GetConfigurations(email, fingerprint, version);

        public Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version)
            => _innerClient.GetLicense(email, fingerprint, version);

        public Task<RemoteResourceResult> GetRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier)
        {
            // Takes a fresh draw that does not depend on any earlier FindRemoteResources result;
            // the same above-0.5 rule decides whether the call is forwarded.
            if (_rand.NextDouble() > .5)
                return _innerClient.GetRemoteResource(email, version, fingerprint, identifier);
            // Reports the failure as NotFound instead of the 424 used by FindRemoteResources, so
            // callers can see each search or lookup error path separately.
            throw new ResponseErrorException("https://grunt.test.chaos.monkey", new HttpResponse(Url.NotFound), "chaos reigns");
        }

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

        /// <summary>
        /// Like every member without a random draw, this passes arguments, results and exceptions
        /// through the inner client untouched.
        /// </summary>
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

        public Task SetReleaseTrack(string email, string fingerprint, ReleaseTrackType releaseTrack)
            => _innerClient.SetReleaseTrack(email, fingerprint, releaseTrack);

        public Task StartTrial(string email, string fingerprint)
            => _innerClient.StartTrial(email, fingerprint);

        public Task TrackSoftwareMetric(ISoftwareMetric softwareMetric)
            => _innerClient.TrackSoftwareMetric(softwareMetric);
    }
}
