/*
 * Carries the version package returned by a version check into SoftwareManager.DownloadAsync. The
 * software service reads the installer links from it.
 */
using System;

namespace Dratanor.Oak.Core.Versioning
{
    /// <summary>
    /// A request for <see cref="SoftwareManager.DownloadAsync(DownloadRequest)" />.
    /// </summary>
    /// <seealso cref="Dratanor.Oak.Core.Versioning.SoftwareManager" />
    public class DownloadRequest
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        public DownloadRequest(SoftwareService.CheckVersionPackage versionPackage)
        {
            // A null package is rejected here, so the service can read its links without checking.
            VersionPackage = versionPackage ?? throw new ArgumentNullException(nameof(versionPackage));
        }

        /// <summary>
        /// Version information. 
        /// </summary>
        public SoftwareService.CheckVersionPackage VersionPackage { get; }
    }
}
