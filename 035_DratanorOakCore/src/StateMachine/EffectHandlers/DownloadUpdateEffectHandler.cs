/*
 * Handles a download effect by passing three things to the installer service: the update's
 * version, the installer file and the updater file, each file a URL paired with its checksum.
 * Progress reports become DownloadUpdateProgressMessage posts, and the returned local path becomes
 * an UpdateDownloadedMessage. Any failure posts UpdateDownloadErrorMessage and is rethrown.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Library.Net;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Downloads the installer and updater of an available update, reporting the progress.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<DownloadUpdateEffect>), false, "IApplicationStateEffectHandler")]
public sealed class DownloadUpdateEffectHandler : IApplicationStateEffectHandler<DownloadUpdateEffect>
{
    private readonly IInstallerService _installerService;

    public DownloadUpdateEffectHandler(IInstallerService installerService)
    {
        _installerService = installerService ?? throw new ArgumentNullException(nameof(installerService));
    }

    public async Task Handle(DownloadUpdateEffect effect, Action<IApplicationMessage> messagePipe)
    {
        var information = effect.Information;
        try
        {
            // Progress<int> posts reports asynchronously to the synchronization context captured
            // here, or to the thread pool if there is none. A late progress message can therefore
            // reach the pipe after UpdateDownloadedMessage.
            var filePath = await _installerService.DownloadUpdate(
                information.ReleaseVersion.ToAppVersion(),
                new WebFile(information.Url, information.Checksum),
                new WebFile(information.UpdaterUrl, information.UpdaterChecksum),
                new Progress<int>(percentage => messagePipe(new DownloadUpdateProgressMessage(percentage))));
            messagePipe(new UpdateDownloadedMessage(filePath));
        }
        catch
        {
            // No exception type is swallowed here; every failure is reported and then rethrown.
            messagePipe(new UpdateDownloadErrorMessage());
            throw;
        }
    }
}
