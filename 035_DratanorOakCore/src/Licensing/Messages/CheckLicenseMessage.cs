/*
 * Starts a license re-check for a logged-in user: it marks the license unit as being checked and
 * asks for the license unit to be fetched for this machine and e-mail.
 */
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for checking the current license state.
    /// </summary>
    public sealed class CheckLicenseMessage : ILicenseMessage
    {
        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is LicenseState licenseState && licenseState.User.HasValue)
            {
                // The old unit is kept inside CheckingLicenseUnitState so that
                // LicenseErrorResultLicenseMessage can put it back if the fetch fails.
                licenseState = licenseState.WithLicenseUnitState(new CheckingLicenseUnitState(licenseState.LicenseUnitState));

                var effect = new Effects.FetchLicenseUnitLicenseEffect(licenseState.Fingerprint, licenseState.User.Value.Email);

                return (licenseState, effect);
            }

            // States that are not a LicenseState, or that have no user, pass through unchanged.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
