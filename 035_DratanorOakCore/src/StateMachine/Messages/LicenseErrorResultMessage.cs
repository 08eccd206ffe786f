/*
 * Handles a failed license-unit fetch by undoing the fetching marker that CheckLicenseMessage sets
 * and, in every case, emitting a LoadUserGuideEffect.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;



namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class LicenseErrorResultMessage : IApplicationMessage
    {
        public LicenseErrorResultMessage()
        {
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.LicenseState is LicenseState licenseState)
            {
                // Only a pending fetch is unwound, restoring the unit state captured before it
                // began; any other license or unit state is left as is.
                if (licenseState.LicenseUnitState is FetchingLicenseUnitState fetchingLicenseUnitState)
                {
                    // revert to previous state
                    state = state.WithLicense(licenseState.WithLicenseUnitState(fetchingLicenseUnitState.FromState));
                    return (state, new LoadUserGuideEffect());
                }
            }

            return (state, new LoadUserGuideEffect());
        }
    }
}
