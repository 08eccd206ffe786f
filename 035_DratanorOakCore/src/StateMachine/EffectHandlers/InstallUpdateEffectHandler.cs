/*
 * Records the current version, the target version, the download URL and the release notes, then
 * queues the downloaded file for installation and reports success. If either step throws, an error
 * message carrying the local file path is sent and the exception is rethrown.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Records which version the update goes from and to, then queues the downloaded update to be
/// installed. The record tells the next start whether the update succeeded.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<InstallUpdateEffect>), false, "IApplicationStateEffectHandler")]
public sealed class InstallUpdateEffectHandler : IApplicationStateEffectHandler<InstallUpdateEffect>
{
    private readonly IInstallerService _installerService;

    public InstallUpdateEffectHandler(IInstallerService installerService)
    {
        _installerService = installerService ?? throw new ArgumentNullException(nameof(installerService));
    }

    public async Task Handle(InstallUpdateEffect effect, Action<IApplicationMessage> messagePipe)
    {
        var target = effect.Installing.ReleaseVersion.ToAppVersion();
        try
        {
            // Saved before queuing, so a failed save leaves no update queued.
            await _installerService.SaveMetaData(new VersionUpdateMeta(effect.Current, target, effect.Installing.Url,
                effect.Installing.ReleaseNotes));
            await _installerService.EnqueueUpdate(target, effect.LocalFilePath);
            messagePipe(new UpdateInstalledMessage());
        }
        catch
        {
            // Sent for a failure in either step.
            messagePipe(new UpdateInstallErrorMessage(effect.LocalFilePath));
            throw;
        }
    }
}
