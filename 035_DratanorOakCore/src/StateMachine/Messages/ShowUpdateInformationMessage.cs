/*
 * Opens the update information view when the version state holds an UpdatedVersionState; with any
 * other update state, nothing changes.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.Oak.Core.StateMachine.Views;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class ShowUpdateInformationMessage : IApplicationMessage
    {

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.Version.Update is UpdatedVersionState updated)
            {
                // The meta runs from the current version to the installed release version and
                // carries the installed release's URL and release notes.
                var info = new VersionUpdateMeta(updated.Current, updated.Installed.ReleaseVersion.ToAppVersion(), updated.Installed.Url, updated.Installed.ReleaseNotes);
                return (state.WithView(new UpdateInformationView(updated.Current, info)), StateMachineEffect.None);
            }
            return (state, StateMachineEffect.None);
        }
    }
}
