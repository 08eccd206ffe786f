/*
 * Fronts the software service for version checks, installer downloads and release track changes,
 * and launches a downloaded installer as a separate process. The types chain the calls:
 * CheckVersionAsync yields a package for a DownloadRequest, DownloadAsync yields a
 * DownloadResponse, and Update launches that response's file. Two InterlockedBoolean flags stop
 * overlapping work. A concurrent second download throws DownloadInProgressException, while a
 * concurrent second update simply returns. Check, download and release track calls go straight to
 * the service, and its exceptions reach the caller unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Dratanor.Events;
using Dratanor.Library.Threading;
using Dratanor.Oak.Core.Exceptions;
using System.Threading.Tasks;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Versioning
{
    /// <summary>
    /// Manages the versioning functions of OAK.
    /// </summary>
    public class SoftwareManager
    {
        /// <summary>
        /// Used to prevent multiple downloads from occuring simultaneous. This is a reentrance
        /// guard.
        /// </summary>
        private readonly InterlockedBoolean _isDownloading = new InterlockedBoolean(false);

        /// <summary>
        /// Backing software service.
        /// </summary>
        private readonly ISoftwareService _softwareService;

        /// <summary>
        /// Used to prevent multiple database updates from occuring simultaneous.  This is a
        /// reentrance guard.
        /// </summary>
        private InterlockedBoolean _isUpdating = new InterlockedBoolean(false);

        /// <summary>
        /// Subscription token waiting for the subscription on install exiting.
        /// </summary>
        private IEventSubscriptionToken _installToken;

        /// <summary>
        /// Listener for installing exiting.
        /// </summary>
        private EventListener _listener;

        /// <summary>
        /// Creates an instance. 
        /// </summary>
        /// <param name="softwareService">The software service.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="softwareService"/> is null. </exception>
        public SoftwareManager(ISoftwareService softwareService)
        {
            _softwareService = softwareService ?? throw new ArgumentNullException(nameof(softwareService));
        }

        /// <summary>
        /// Handler for the install process has exited. 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        private void OnInstallProcessExited(object sender, EventArgs args)
        {
            // Runs only if the exit subscription is still live when the installer exits. It then
            // releases the token and clears the update flag.
            _installToken.Dispose();
            _isUpdating.CompareExchangeTo(nonEqualTo: false);
        }

        /// <summary>
        /// Checks for a new version, by comparing the version given by an embedded version resource
        /// in the exe file with the version from the database set by authorised admins.
        /// </summary>
        /// <returns>CheckVersionPackage.</returns>
        /// <exception cref="CheckVersionException">Thrown when checking for a new version fails. </exception>
        public async Task<SoftwareService.CheckVersionPackage> CheckVersionAsync()
        {
            // A pass-through; failures arrive as the CheckVersionException raised by the service.
            return await _softwareService.CheckVersionAsync();
        }

        /// <summary>
        /// Downloads the specified installer.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <exception cref="DownloadException">Thrown when the downloaded failed for unknown reasons. A reason can be access rights.</exception>
        /// <exception cref="DownloadInProgressException">Thrown if a download is already in progress. </exception>
        public async Task<DownloadResponse> DownloadAsync(DownloadRequest request)
        {
            // CompareExchangeTo(true) returning true means another download holds the flag, so
            // this call fails at once rather than waiting.
            if (_isDownloading.CompareExchangeTo(true))
            {
                // This throw happens before the try, so a rejected caller never clears the flag
                // held by the running download.
                throw new DownloadInProgressException();
            }

            try
            {
                return await _softwareService.DownloadAsync(request);
            }
            finally
            {
                // The flag is cleared in finally, so a failed download, which surfaces as the
                // service's DownloadException, does not block later downloads.
                _isDownloading.CompareExchangeTo(nonEqualTo: false);
            }
        }

        /// <summary>
        /// Sets the release track for the computer with the specified fingerprint.
        /// </summary>
        /// <param name="releaseTrack">The release track.</param>
        public async Task SetReleaseTrackAsync(ReleaseTrackType releaseTrack)
        {
            // A pass-through; failures arrive wrapped in SetReleaseTrackException by the service.
            await _softwareService.SetReleaseTrack(releaseTrack);
        }


        /// <summary>
        /// Updates the software.
        /// </summary>
        /// <param name="response">The response from DownloadAsync.</param>
        /// <exception cref="SoftwareUpdateException">Thrown if the installation fails to start. </exception>
        public void Update(DownloadResponse response)
        {
            // Unlike DownloadAsync, an overlapping update returns silently and does not start a
            // second installer.
            if (_isUpdating.CompareExchangeTo(true))
            {
                return;
            }

            // The Process object is disposed when the using block ends. Disposing it releases only
            // the handle, and the installer keeps running as its own process.
            using (var process = new Process())
            {
                try
                {
                    // EnableRaisingEvents must be true before Start, or Exited is never raised.
                    process.EnableRaisingEvents = true;
                    // Set the executable to execute in the process object
                    process.StartInfo.FileName = response.FileName;
                    // Set a delegate to excute upon process exit.
                    var exitEvent = new NativeEvent<object>(handler => process.Exited += handler, handler => process.Exited -= handler);
                    // The subscription is weak and its token is kept in a field, so both the exit
                    // handler and the finally block can dispose it.
                    _installToken = _listener.SubscribeWeak(exitEvent, OnInstallProcessExited);

                    //Begin execution of installer
                    process.Start();
                }
                catch (Win32Exception e)
                {
                    // Process.Start throws Win32Exception when the file cannot be run, for example
                    // when it is missing. Both catch branches wrap the error in the same
                    // SoftwareUpdateException.
                    throw new SoftwareUpdateException("Failed to start installation", e);
                }
                catch (Exception e)
                {
                    throw new SoftwareUpdateException("Failed to start installation", e);
                }
                finally
                {
                    // Unsubscribe so that we don't get exceptions if the user closes OAK before
                    // the installation has finished.
                    _installToken?.Dispose();
                    // The subscription and the flag are released as soon as Start returns or
                    // throws, so the guard spans launching the installer, not the installation
                    // itself.
                    _isUpdating.CompareExchangeTo(nonEqualTo: false);
                }
            }
        }
    }
}
