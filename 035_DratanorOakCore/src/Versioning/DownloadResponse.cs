/*
 * Carries the local path of the installer produced by SoftwareService.DownloadAsync, which
 * SoftwareManager.Update then launches.
 */
using System;

namespace Dratanor.Oak.Core.Versioning
{
    /// <summary>
    /// A response for <see cref="SoftwareManager.DownloadAsync(DownloadRequest)" />. 
    /// </summary>
    public class DownloadResponse
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        public DownloadResponse(string file)
        {
            // A null path is rejected, so Update always has a file name to start.
            FileName = file ?? throw new ArgumentNullException(nameof(file));
        }

        /// <summary>
        /// The downloaded file.
        /// </summary>
        public string FileName { get; }
    }
}
