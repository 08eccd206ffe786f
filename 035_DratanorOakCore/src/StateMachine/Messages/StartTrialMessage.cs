/*
 * Begins a trial for a loaded license: progress becomes Upgrading, the license is marked manual,
 * and StartTrialEffect carries the account email and fingerprint. Without a LicenseState, nothing
 * happens; StartTrialErrorMessage returns Upgrading progress to Running.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class StartTrialMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.LicenseState is LicenseState license)
            {
                state = state.WithProgress(ApplicationStateProgress.Upgrading).WithLicense(license.WithManual(true));
                var effect = new StartTrialEffect(license.Account.Email, state.Fingerprint);
                return (state, effect);
            }
            return (state, StateMachineEffect.None);
        }
    }


}
