/*
 * Messages that move an update through its lifecycle: available, then downloading, then
 * installing, then updated. A download error or an install error ends in a failed state instead.
 * Each Update checks that the version holds the update state it expects. If not, it returns the
 * state unchanged with no effect, so a late or repeated message does nothing. A message that
 * advances the state returns the effect that drives the next step: a download, an install, or a
 * restart notification.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class UpdateVersionMessage : IApplicationMessage
{
    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        // Only an available update can start downloading. The downloading state keeps the current
        // version next to the target.
        if (state.Version.Update is UpdateAvailableVersionState available)
        {
            var downloading = new DownloadingVersionState
            (
                state.Version.Current,
                available.Available,
                0
            );
            var version = state.Version.WithUpdate(downloading);
            return (
                state.WithVersion(version),
                new DownloadUpdateEffect(downloading.Downloading)
            );
        }

        return (state, StateMachineEffect.None);
    }
}

/// <summary>
/// Handles a finished download: it moves to installing and passes the downloaded file path and both
/// versions to the install effect.
/// </summary>
public sealed class UpdateDownloadedMessage : IApplicationMessage
{
    public UpdateDownloadedMessage(string localFilePath)
    {
        LocalFilePath = localFilePath;
    }

    public string LocalFilePath { get; }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        // A file path that arrives while not downloading is dropped, with no install started.
        if (state.Version.Update is DownloadingVersionState downloading)
        {
            var installing = new InstallingVersionState
            (
                downloading.Current,
                downloading.Downloading
            );
            var version = state.Version.WithUpdate(installing);
            return (
                state.WithVersion(version),
                new InstallUpdateEffect(LocalFilePath, state.Version.Current, downloading.Downloading)
            );
        }

        return (state, StateMachineEffect.None);
    }
}

public sealed class UpdateInstalledMessage : IApplicationMessage
{
    public UpdateInstalledMessage()
    { }

    public string? LocalFilePath { get; }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        if (state.Version.Update is InstallingVersionState installing)
        {
            // Current keeps the version from before the install. This message only records the
            // installed target and tells the user to restart.
            var updated = new UpdatedVersionState
            (
                installing.Current,
                installing.Installing
            );
            var version = state.Version.WithUpdate(updated);
            var effect = new ShowNotificationEffect
            (
                "A new version of Grunt is ready. Click Restart now in Grunt to install it.",
                ShowNotificationEffect.NotificationType.Update
            );
            return (
                state.WithVersion(version),
                effect
            );
        }

        return (state, StateMachineEffect.None);
    }
}

public sealed class UpdateInstallErrorMessage : IApplicationMessage
{
    public UpdateInstallErrorMessage(string installerPath)
    {
        InstallerPath = installerPath;
    }

    public string InstallerPath { get; }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        // An install error is only handled while installing.
        if (state.Version.Update is InstallingVersionState installing)
        {
            // The failed state keeps the release as an AppVersion plus its URL, taken from the
            // installing information.
            var failed = new UpdateFailedVersionState
            (
                installing.Current,
                installing.Installing.ReleaseVersion.ToAppVersion(),
                installing.Installing.Url
            );
            // After a failed install the strategy is set to Manual, so later VersionResultMessage
            // results only announce new versions and never download them automatically.
            var version = state.Version.WithAllowUpdates(UpdateStrategy.Manual).WithUpdate(failed);
            state = state.WithVersion(version)
                         .WithView(Maybe<IApplicationView>.Empty);

            return (
                state,
                StateMachineEffect.None
            );
        }

        return (state, StateMachineEffect.None);
    }
}

public sealed class UpdateDownloadErrorMessage : IApplicationMessage
{
    public UpdateDownloadErrorMessage()
    { }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        if (state.Version.Update is DownloadingVersionState downloading)
        {
            // Unlike an install error, a download error keeps the update strategy. A later version
            // result with Automatic set can then start another download.
            var failed = new UpdateFailedVersionState
            (
                downloading.Current,
                downloading.Downloading.ReleaseVersion.ToAppVersion(),
                downloading.Downloading.Url
            );
            var version = state.Version.WithUpdate(failed);
            state = state.WithVersion(version)
                         .WithView(Maybe<IApplicationView>.Empty);

            return (
                state,
                StateMachineEffect.None
            );
        }

        return (state, StateMachineEffect.None);
    }
}
