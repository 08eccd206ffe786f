/*
 * Declares the asynchronous operations a web API client offers: licences and trials, login tokens,
 * configurations, remote resources, the user guide, feedback, logs, metrics, release track and
 * version checks. Most calls identify the caller by email and device fingerprint, and many also
 * take the ReleaseVersion. Some results feed later calls: RequestEmailLogin, RequestTokenLogin and
 * the licence creators return a PartialPasswordToken, which CheckAutoLogin accepts. Authenticate
 * yields the AuthenticationIdentity that PersistentGrant needs.
 */
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dratanor.WebApi
{
    public interface IWebApiClient
    {
        Task CreateReaderLicense(string email, string fingerprint);
        Task<PartialPasswordToken> CreateToolsLicense(string email);
        /// <summary>
        /// First and last names may be left out and default to null.
        /// </summary>
        Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName = null, string lastName = null);
        /// <summary>
        /// Here version comes before fingerprint, unlike in GetConfigurations. The compiler catches
        /// a misplaced version, but swapped fingerprint and searchTerm strings would still compile.
        /// </summary>
        Task<RemoteResourceQueryResult> FindRemoteResources(string email, ReleaseVersion version, string fingerprint, string searchTerm, RemoteResourceType resourceType);
        Task<string> GenerateSlide(string email, ReleaseVersion version, string fingerprint, SlideGenerationModel model, string state, string data);
        Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version);
        Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version);
        Task<RemoteResourceResult> GetRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier);
        Task<UserGuideResult> GetUserGuide(string email, string fingerprint, ReleaseVersion version);
        Task ReportUserGuide(string email, string fingerprint, string[] consumed);
        Task<PartialPasswordToken> RequestEmailLogin(string emailAddress);
        Task<PartialPasswordToken> RequestTokenLogin(string email, string fingerprint);
        Task ScoreRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier, IDictionary<string, string> metadata);
        Task SendFeedback(Feedback feedback, string email, ReleaseVersion version);
        /// <summary>
        /// Only body, stacktrace and version are required; every other field may be left null.
        /// </summary>
        Task SendLog(string body, string stacktrace, ReleaseVersion version, string? summary = null, string? user = null, string? architecture = null, string? sessionId = null, string? logType = null, string? clientId = null);
        Task StartTrial(string email, string fingerprint);
        Task TrackSoftwareMetric(ISoftwareMetric softwareMetric);
        Task<AuthenticationIdentity> Authenticate(string token);
        Task SetReleaseTrack(string email, string fingerprint, ReleaseTrackType releaseTrack);
        Task<DateTime> AvailabilityCheck();
        Task<PersistentGrantResult> PersistentGrant(AuthenticationIdentity identity, string fingerprint);
        Task<IVersionResult> CheckVersion(string fingerprint, ReleaseVersion version, string architecture, string email);
        Task<AutoLoginResult> CheckAutoLogin(PartialPasswordToken token);
    }
}
