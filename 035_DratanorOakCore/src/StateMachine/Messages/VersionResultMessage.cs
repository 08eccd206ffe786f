/*
 * Applies a version check result. The track and group policy are always stored, and any update
 * information present becomes the available update. The update strategy then decides what happens.
 * Manual shows a notification and requests the time, and Automatic while running starts a download
 * at once. Every other path stores the state and requests the time. That includes a result with no
 * information, and an Automatic update that arrives before the app is running.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class VersionResultMessage : IApplicationMessage
{
    public VersionResultMessage(ReleaseTrackType track, ReleaseTrackGroupPolicy releaseTrackGroupPolicy, Maybe<UpdateVersionInformation> information)
    {
        Track = track;
        ReleaseTrackGroupPolicy = releaseTrackGroupPolicy;
        Information = information;
    }

    public Maybe<UpdateVersionInformation> Information { get; }
    public ReleaseTrackGroupPolicy ReleaseTrackGroupPolicy { get; }
    public ReleaseTrackType Track { get; }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        var version = state.Version.WithTrack(Track)
                               .WithGroupPolicyTrack(ReleaseTrackGroupPolicy);

        if (Information.HasValue)
        {
            var information = Information.Value;
            var update = new UpdateAvailableVersionState(state.Version.Current, information);
            version = version.WithUpdate(update);
            // UpdateInstallErrorMessage also sets Manual, so after a failed install a new version
            // is only announced.
            if (version.UpdateStrategy == UpdateStrategy.Manual)
            {
                state = state.WithVersion(version);
                return (
                    state,
                    StateMachineEffect.Batch([
                        new ShowNotificationEffect("New version of Grunt is available for download.", ShowNotificationEffect.NotificationType.UpdateAvailable),
                        new RequestTimeEffect()
                    ])
                );
            }
            else if (state.Progress == ApplicationStateProgress.Running && version.UpdateStrategy == UpdateStrategy.Automatic)
            {
                // An automatic update skips the available step that UpdateVersionMessage needs and
                // goes straight to downloading.
                var downloading = new DownloadingVersionState(version.Current, update.Available, 0);
                version = version.WithUpdate(downloading);
                state = state.WithVersion(version);
                return (
                    state,
                    new DownloadUpdateEffect(update.Available)
                );
            }
        }

        // The version may still hold the new available update here, which a later
        // UpdateVersionMessage can start downloading.
        state = state.WithVersion(version);
        return (
            state,
            new RequestTimeEffect()
        );
    }
}
