/*
 * Starts a license-unit fetch when a logged-in LicenseState is present, emitting a
 * FetchLicenseUnitEffect for the fingerprint and account email; any other license state passes
 * through with no effect.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;



namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class CheckLicenseMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.LicenseState is LicenseState licenseState)
            {
                // The current unit state is wrapped so a failed fetch can restore it; if a fetch
                // is already pending, the wrapper is not nested again.
                if (licenseState.LicenseUnitState is not FetchingLicenseUnitState)
                {
                    licenseState = licenseState.WithLicenseUnitState(new FetchingLicenseUnitState(licenseState.LicenseUnitState));
                }

                return (state.WithLicense(licenseState), new FetchLicenseUnitEffect(state.Fingerprint, licenseState.Account.Email));
            }

            return (state, StateMachineEffect.None);
        }
    }
}
