/*
 * When a logged-in LicenseState exists, clears the current view and emits a
 * DowngradeToReaderEffect with the account email and machine fingerprint; otherwise nothing
 * changes and no effect is produced.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;



namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class DowngradeToReaderMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.LicenseState is LicenseState licenseState)
            {
                return (state.WithView(Maybe<IApplicationView>.Empty), new DowngradeToReaderEffect(licenseState.Account.Email, state.Fingerprint));
            }

            return (state, StateMachineEffect.None);
        }
    }
}
