/*
 * Implements the software service on top of the web API and the license manager. It sends the
 * current version and the licensed e-mail to get a version check result. It downloads the
 * installer for the running architecture into the temp folder, and it sends the release track for
 * the licensed e-mail and fingerprint. Each operation wraps failures in its own exception type:
 * CheckVersionException, DownloadException or SetReleaseTrackException. CheckVersionPackage turns
 * the raw check result into typed values and parses the new version string.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using System.Threading.Tasks;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Versioning
{
    /// <summary>
    /// Service for checking and downloading software to OAK.
    /// </summary>
    public class SoftwareService : ISoftwareService
    {
        /// <summary>
        /// Source of enviromental data. 
        /// </summary>
        private readonly IEnvironment _environment;

        /// <summary>
        /// License manager.
        /// </summary>
        private readonly ILicenseManager _licenseManager;

        /// <summary>
        /// Web Client.
        /// </summary>
        private readonly IWebApiClient _webApiClient;

        /// <summary>
        /// Creates an instance. 
        /// </summary>
        /// <param name="environment">The environment.</param>
        /// <param name="licenseManager">The license manager.</param>
        /// <param name="webApiClient">The web api client.</param>
        public SoftwareService(IEnvironment environment, ILicenseManager licenseManager, IWebApiClient webApiClient)
        {
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));
            _licenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
            _webApiClient = webApiClient;
        }

        /// <summary>
        ///  Checks for a new version, by comparing the version given by an embedded version resource
        ///  in the exe file with the version from the database set by authorised admins.
        /// </summary>
        /// <returns>CheckVersionPackage.</returns>
        /// <exception cref="CheckVersionException">Thrown when checking for a new version fails. </exception>
        public async Task<CheckVersionPackage> CheckVersionAsync()
        {
            try
            {
                var email = _licenseManager.GetEmailAddress();
                // An absent e-mail is sent as null rather than failing the check; the current
                // version always comes from the environment.
                var response = await _webApiClient.CheckVersion(email.HasValue ? email.Value : null, _environment.GetCurrentVersion());
                return new CheckVersionPackage(response);
            }
            catch (Exception e)
            {
                // Everything inside the try is wrapped in a new CheckVersionException, including a
                // CheckVersionException from CheckVersionPackage for an unparseable version.
                throw new CheckVersionException("Check version failed", e);
            }
        }

        /// <summary>
        /// Downloads the specified installer.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>DownloadResponse.</returns>
        /// <exception cref="DownloadException">Thrown when the downloaded failed for unknown reasons. A reason can be access rights.</exception>
        public async Task<DownloadResponse> DownloadAsync(DownloadRequest request)
        {
            string link;
            // Only Architecture.X86 selects LinkX86; every other architecture value gets LinkX64.
            if (_environment.Architecture == Architecture.X86)
            {
                link = request.VersionPackage.LinkX86;
            }
            else
            {
                link = request.VersionPackage.LinkX64;
            }

            // The file name is the text after the last slash, so a link ending in a/b/setup.exe
            // gives setup.exe. A null link throws NullReferenceException here, outside the try, so
            // it is not wrapped in DownloadException.
            var fileName = link.Split('/').Last();
            var tempfile = Path.Combine(Path.GetTempPath(), fileName);
            // A file already in the temp folder with that name is returned as is, without
            // downloading or checking it, so repeated downloads of one link cost nothing.
            if (!File.Exists(tempfile))
            {
                var client = new WebClient();
                try
                {
                    // The download is awaited, so the response below is built only after the file
                    // has been fully written.
                    await client.DownloadFileTaskAsync(link, tempfile);
                }
                catch (Exception e)
                {
                    throw new DownloadException("Download failed", e);
                }
            }

            return new DownloadResponse(tempfile);
        }

        /// <summary>
        /// Sets the release track for the computer with the specified fingerprint.
        /// </summary>
        /// <param name="releaseTrack">The release track.</param>
        public async Task SetReleaseTrack(ReleaseTrackType releaseTrack)
        {
            try
            {
                // Both missing-value checks throw inside the try, so callers receive them wrapped
                // in SetReleaseTrackException, not as InvalidOperationException.
                Maybe<string> email = _licenseManager.GetEmailAddress();
                if (!email.HasValue)
                {
                    throw new InvalidOperationException("Cannot set ReleaseTrack without e-mail address");
                }
                Maybe<string> fingerprint = _licenseManager.GetFingerprint();
                if (!fingerprint.HasValue)
                {
                    throw new InvalidOperationException("E-mail address, but no fingerprint is strange");
                }
               
                // The track is sent as the enum member's name from ToString.
                await _webApiClient.SetReleaseTrack(email.Value, fingerprint.Value, releaseTrack.ToString());
            }
            catch (Exception e)
            {
                throw new SetReleaseTrackException("Unable to update the release track.", e);
            }
        }

        /// <summary>
        /// Immutable view of a version check result, with the new version parsed into a Version.
        /// </summary>
        public class CheckVersionPackage
        {
            public CheckVersionPackage(CheckVersionResult result)
            {
                // A null result throws ArgumentNullException. Because this runs inside
                // CheckVersionAsync's try, that caller sees it wrapped in CheckVersionException.
                if (result is null)
                {
                    throw new ArgumentNullException(nameof(result));
                }

                Maybe<Version> version;
                // A null NewVersion means no new version was reported and becomes
                // Maybe<Version>.Empty.
                if (result.NewVersion is null)
                {
                    version = Maybe<Version>.Empty;
                }
                else
                {
                    // Version.TryParse needs two to four numeric parts, so 2.3.1 parses, while a
                    // single part such as 7 or text such as 2.x fails and throws below.
                    if (Version.TryParse(result.NewVersion, out var parsedVersion))
                    {
                        version = parsedVersion;
                    }
                    else
                    {
                        throw new CheckVersionException("Failed to parse New Version: " + result.NewVersion);
                    }
                }


                // The flags, links and track are copied as given, with no null checks, so either
                // link may be null.
                IsUpToDate = result.IsUpToDate;
                LinkX64 = result.LinkX64;
                LinkX86 = result.LinkX86;
                ReleaseTrack = result.ReleaseTrack;
                NewVersion = version;
            }

            public bool IsUpToDate { get; }

            public string LinkX64 { get; }

            public string LinkX86 { get; }

            public Maybe<Version> NewVersion { get; }

            public string ReleaseTrack { get; }
        }
    }
}
