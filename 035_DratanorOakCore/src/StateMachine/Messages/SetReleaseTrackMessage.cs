/*
 * Changes the release track for a loaded license: the version state takes the new track at once,
 * and SetReleaseTrackEffect sends it with the account email and fingerprint.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class SetReleaseTrackMessage : IApplicationMessage
    {

        public ReleaseTrackType Track { get; }

        public SetReleaseTrackMessage(ReleaseTrackType track)
        {
            Track = track;
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            // Without a loaded LicenseState there is no account email, so the track stays
            // unchanged and nothing is sent.
            if (state.LicenseState is LicenseState license)
            {
                state = state.WithVersion(state.Version.WithTrack(Track));
                var effect = new SetReleaseTrackEffect(license.Account.Email, state.Fingerprint, Track);
                return (state, effect);
            }
            return (state, StateMachineEffect.None);
        }
    }
}
