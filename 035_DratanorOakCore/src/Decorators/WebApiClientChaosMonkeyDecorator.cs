/*
 * Wraps another web API client and forwards every call to it, except that three calls fail at
 * random about half the time: finding remote resources, generating a slide and fetching one remote
 * resource. A failed call never reaches the inner client; instead it throws a
 * ResponseErrorException carrying a newly built HTTP response with a FailedDependency or NotFound
 * status. All the randomness comes from one Random created with the decorator. Every other member
 * is a plain pass-through, so the results and faults of those calls are exactly the inner
 * client's.
 */
using System.Threading.Tasks;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;

using System;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Decorators
{
    public sealed class WebApiClientChaosMonkeyDecorator : IWebApiClient
    {
        /// <summary>
        /// The wrapped client; the constructor rejects null, so every forwarding call can use it
        /// without checking.
        /// </summary>
        private readonly IWebApiClient _innerClient;
        /// <summary>
        /// One generator shared by the three failing methods, so each call makes its own
        /// independent draw rather than following a fixed pattern.
        /// </summary>
        private readonly Random _rand;

        public WebApiClientChaosMonkeyDecorator(IWebApiClient innerClient)
        {
            _innerClient = innerClient ?? throw new ArgumentNullException(nameof(innerClient));
            _rand = new Random();
        }

        /// <summary>
        /// Like every member without a random check, this returns the inner client's task
        /// untouched, so the decorator does not alter its success or fault.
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

        public Task<IVersionResult> CheckVersion(string fingerprint, ReleaseVersion version, string architecture, string email)
        {
            return _innerClient.CheckVersion(fingerprint, version, architecture, email);
        }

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

        public Task<RemoteResourceQueryResult> FindRemoteResources(string email, ReleaseVersion version, string fingerprint, string searchTerm, RemoteResourceType resourceType)
        {
            // NextDouble returns a value in [0, 1), and only values strictly above 0.5 forward the
            // call. A draw of 0.73 reaches the inner client, while 0.5 or 0.12 throw, so the
            // failure share is slightly over half.
            if (_rand.NextDouble() > 0.5)
            {
                return _innerClient.FindRemoteResources(email, version, fingerprint, searchTerm, resourceType);
            }
            else
            {
                // The exception is thrown from the method itself, before any task exists, so the
                // caller sees it at the call site; code that only inspects the returned task for
                // faults will not see it there.
                throw new ResponseErrorException(@"https://chaos-monkey.test.example",
                                                 new HttpResponseMessage(HttpStatusCode.FailedDependency),
                                                 "chaos reigns");
            }
        }

        public Task<string> GenerateSlide(string email, ReleaseVersion version, string fingerprint, SlideGenerationModel model, string state, string data)
        {
            // Same draw and threshold as FindRemoteResources. The failure also reports
            // FailedDependency, and the model, state and data arguments are never sent when it
            // fires.
            if (_rand.NextDouble() > 0.5)
            {
                return _innerClient.GenerateSlide(email, version, fingerprint, model, state, data);
            }
            else
            {
                throw new ResponseErrorException(@"https://chaos-monkey.test.example",
                                                 new HttpResponseMessage(HttpStatusCode.FailedDependency),
                                                 "chaos reigns");
            }
        }

        /// <summary>
        /// No random check here or below, except in GetRemoteResource. Configuration, licensing,
        /// login, feedback, logging and metric calls always reach the inner client.
        /// </summary>
        public Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version)
        {
            return _innerClient.GetConfigurations(email, fingerprint, version);
        }

        public Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version)
        {
            return _innerClient.GetLicense(email, fingerprint, version);
        }

        public Task<RemoteResourceResult> GetRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier)
        {
            // Same coin flip, but the failure carries a NotFound status, so callers that branch on
            // the status code see this call fail as a missing resource rather than a failed
            // dependency.
            if (_rand.NextDouble() > 0.5)
            {
                return _innerClient.GetRemoteResource(email, version, fingerprint, identifier);
            }
            else
            {
                throw new ResponseErrorException(@"https://chaos-monkey.test.example",
                                                 new HttpResponseMessage(HttpStatusCode.NotFound),
                                                 "chaos reigns");
            }
        }

        public Task<UserGuideResult> GetUserGuide(string email, string fingerprint, ReleaseVersion version)
        {
            return _innerClient.GetUserGuide(email, fingerprint, version);
        }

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

        public Task ScoreRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier, IDictionary<string, string> metadata)
        {
            // Scoring a remote resource is not randomised, so it can reach the service even for an
            // identifier whose fetch just failed here.
            return _innerClient.ScoreRemoteResource(email, version, fingerprint, identifier, metadata);
        }

        public Task SendFeedback(Feedback feedback, string email, ReleaseVersion version)
        {
            return _innerClient.SendFeedback(feedback, email, version);
        }

        public Task SendLog(string body, string stacktrace, ReleaseVersion version, string summary = null, string user = null, string architecture = null, string sessionId = null, string logType = null, string clientId = null)
        {
            return _innerClient.SendLog(body, stacktrace, version, summary, user, architecture, sessionId, logType, clientId);
        }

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
    }
}
