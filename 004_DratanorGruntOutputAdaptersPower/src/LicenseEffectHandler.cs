/*
 * Carries out side effects requested by the application state machine and reports their outcomes
 * back as messages through the supplied message pipe. Handle routes update download, update
 * install, update popup, process start and release-track effects to handlers that push their own
 * messages or none. Every other effect goes through HandleOld, whose single returned message is
 * then forwarded. Exceptions are logged and turned into error messages instead of being rethrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Logging;
using Dratanor.StateMachine;
using Dratanor.WebApi;
using System.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint {
    public sealed class LicenseEffectHandler : IStateMachineEffectHandler<ApplicationState> {
        private readonly IEnvironment _environment;
        private readonly IGlobalUIManager _globalUIManager;
        private readonly IKeyValueStore _keyValueStore;
        private readonly IApplicationStateManager _licenseManager;
        private readonly IWebApiClient _webApiClient;

        public LicenseEffectHandler(
            IWebApiClient webApiClient,
            IKeyValueStore keyValueStore,
            IEnvironment environment,
            IGlobalUIManager globalUIManager,
            IApplicationStateManager licenseManager) {
            _webApiClient = webApiClient;
            _keyValueStore = keyValueStore;
            _environment = environment;
            _globalUIManager = globalUIManager;
            _licenseManager = licenseManager;
        }

        private async Task AutoInstallUpdate(string filePath) {
            // Every install run uses this same file name in the temp folder; it is read back only
            // when msiexec returns a non-zero exit code.
            var logFile = Path.Combine(Path.GetTempPath(), "grunt-install.log");

            // Installs the package with no user interface and without restarting, and writes
            // msiexec's log to logFile; both paths are quoted so spaces in them survive.
            var exitCode = await RunProcessAsTask.ProcessEx.RunAsync(
                    "msiexec",
                    $"/i \"{filePath}\" /quiet /qn /norestart /log \"{logFile}\"");

            // Any non-zero exit code counts as failure: the log text is recorded and the exception
            // is turned into an UpdateInstallErrorMessage by HandleInstallUpdate.
            if (exitCode.ExitCode != 0) {
                Logger.Log("Auto-Update failed", File.ReadAllText(logFile));
                throw new InvalidOperationException("Auto-Update failed");
            }

        }

        private async Task HandleDownloadUpdate(DownloadUpdateEffect downloadUpdate, Action<IStateMachineMessage<ApplicationState>> messagePipe) {
            // Checked first because the catch block below also relies on messagePipe to report
            // errors.
            if (messagePipe == null) {
                throw new ArgumentNullException(nameof(messagePipe));
            }

            try {

                var url = new Uri(downloadUpdate.Information.Url);
                // The text after the last '/' becomes the local file name, so a URL ending in
                // /releases/setup.msi is saved as setup.msi in the temp folder.
                var fileName = downloadUpdate.Information.Url.Split('/').Last();

                var tempfile = Path.Combine(Path.GetTempPath(), fileName);

                using (var client = new WebClient()) {
                    await client.DownloadFileTaskAsync(
                            url,
                            tempfile,
                            new Progress<int>(progress => {
                                messagePipe(new DownloadUpdateProgressMessage(progress));
                            })
                    );
                }

                messagePipe(new UpdateDownloadedMessage(tempfile));
            } catch (Exception ex) {
                Logger.Log(ex);
                messagePipe(new UpdateDownloadErrorMessage());
            }
        }

        private async Task HandleInstallUpdate(InstallUpdateEffect installUpdate, Action<IStateMachineMessage<ApplicationState>> messagePipe) {
            var filePath = installUpdate.LocalFilePath;

            try {
                await AutoInstallUpdate(filePath);
                messagePipe(new UpdateInstalledMessage());
            } catch(Exception ex) {
                Logger.Log(ex);
                messagePipe(new UpdateInstallErrorMessage(filePath));
            }
        }

        /// <summary>
        /// Returns exactly one message per effect. The first matching case wins, so an effect that
        /// implements several IApplicationEffect interfaces runs only with the services of the
        /// earliest matching case. Unknown effects throw NotSupportedException, which Handle turns
        /// into an EffectErrorMessage.
        /// </summary>
        private Task<IApplicationMessage> HandleOld(IStateMachineEffect effect) {
            switch (effect) {
                case RequestTimeEffect requestTime:
                    return HandleRequestTime(requestTime);
                case OpenWebPageEffect openWebPage:
                    return HandleOpenWebPage(openWebPage);
                case ShowWelcomePopupLicenseEffect showWelcomePopup:
                    return HandleShowWelcomePopup(showWelcomePopup);
                // These effects carry their own logic and receive only the injected service they
                // ask for; their result is passed on unchanged.
                case IApplicationEffect<IKeyValueStore> effectWithKeyValueStore:
                    return effectWithKeyValueStore.Run(_keyValueStore);
                case IApplicationEffect<IEnvironment> effectWithEnvironment:
                    return effectWithEnvironment.Run(_environment);
                case IApplicationEffect<IWebApiClient> effectWithWebApiClient:
                    return effectWithWebApiClient.Run(_webApiClient);
                case IApplicationEffect<IWebApiClient, IEnvironment> effectWithWebApiClientAndEnvironment:
                    return effectWithWebApiClientAndEnvironment.Run(_webApiClient, _environment);
                case IApplicationEffect<IGlobalUIManager> effectWithGlobalUiManager:
                    return effectWithGlobalUiManager.Run(_globalUIManager);
                case IApplicationEffect<IGlobalUIManager, IApplicationStateManager> effectWithGlobalUiManagerAndLicenseManager:
                    return effectWithGlobalUiManagerAndLicenseManager.Run(_globalUIManager, _licenseManager);
                default:
                    throw new NotSupportedException($"Effect: {effect}");
            }
        }

        private async Task<IApplicationMessage> HandleOpenWebPage(OpenWebPageEffect effect) {
            // With shell execution the system opens the URL with its default handler; there is no
            // result to report, so an empty message is returned.
            Process.Start(new ProcessStartInfo(effect.Url) { UseShellExecute = true });
            return new EmptyApplicationMessage();
        }

        private async Task<IApplicationMessage> HandleRequestTime(RequestTimeEffect requestTime) {
            return new TimeLicenseMessage(DateTime.UtcNow);
        }

        private async Task HandleSetReleaseTrack(SetReleaseTrackEffect effect, Action<IStateMachineMessage<ApplicationState>> messagePipe) {
            // The server is updated first; if that call throws, the local release track stays
            // unchanged and Handle reports an EffectErrorMessage. Nothing is sent on success.
            await _webApiClient.SetReleaseTrack(effect.Email, effect.Fingerprint, effect.Track);
            _environment.SetReleaseTrack(effect.Track);
        }

        private async Task HandleShowUpdatePopup(ShowUpdatePopupEffect showUpdatePopup, Action<IStateMachineMessage<ApplicationState>> messagePipe) {
            // The view model is built inside the callback given to PopupWindowUiOperation, not
            // here, and uses the command handler container of the uiManager passed in. No message
            // is sent.
            _globalUIManager.ExecuteOnFirstActiveWindow(uiManager =>
                new PopupWindowUiOperation(() => {
                    return new UpdateVersionVM(
                        _licenseManager,
                        uiManager.StatefulCommandHandlerContainer);
                }));
        }

        private async Task<IApplicationMessage> HandleShowWelcomePopup(ShowWelcomePopupLicenseEffect showWelcomePopup) {
            _globalUIManager.ExecuteOnFirstActiveWindow(uiManager =>
                    new PopupWindowUiOperation(() => {
                        return new WelcomeLicenseRegistrationVM(
                            _licenseManager);
                    }));

            // Reached through HandleOld, which must return a message, so completion is reported
            // with an empty one.
            return new EmptyApplicationMessage();
        }

        private async Task HandleStartProcess(StartProcessEffect startProcess, Action<IStateMachineMessage<ApplicationState>> messagePipe) {
            Process.Start(startProcess.FilePath);
        }

        /// <summary>
        /// Entry point for every effect. The five explicit cases report through the pipe themselves
        /// and return; every other effect goes through HandleOld, and its one message is forwarded.
        /// Any exception that escapes is logged and reported as an EffectErrorMessage carrying the
        /// effect's type.
        /// </summary>
        public async Task Handle(IStateMachineEffect effect, Action<IStateMachineMessage<ApplicationState>> messagePipe) {
            try {
                switch (effect) {
                    case DownloadUpdateEffect downloadUpdate:
                        await HandleDownloadUpdate(downloadUpdate, messagePipe);
                        return;
                    case InstallUpdateEffect installUpdate:
                        await HandleInstallUpdate(installUpdate, messagePipe);
                        return;
                    case ShowUpdatePopupEffect showUpdatePopup:
                        await HandleShowUpdatePopup(showUpdatePopup, messagePipe);
                        return;
                    case StartProcessEffect startProcess:
                        await HandleStartProcess(startProcess, messagePipe);
                        return;
                    case SetReleaseTrackEffect setReleaseTrack:
                        await HandleSetReleaseTrack(setReleaseTrack, messagePipe);
                        return;
                    default:
                        var message = await HandleOld(effect);
                        messagePipe(message);
                        break;
                }
            } catch (Exception ex) {
                Logger.Log(ex);
                messagePipe(new EffectErrorMessage(effect.GetType()));
            }
        }
    }
}
