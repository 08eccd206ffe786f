/*
 * Recovers from a failed license fetch for a logged-in user. It puts back the license unit that
 * was current before the check started, then requests the time so that TimeLicenseMessage
 * validates the restored unit.
 */
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message indicating that fetching the license failed.
    /// </summary>
    public sealed class LicenseErrorResultLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LicenseErrorResultLicenseMessage class.
        /// </summary>
        public LicenseErrorResultLicenseMessage()
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is LicenseState licenseState && licenseState.User.HasValue)
            {
                // Only a unit that is still in the checking state is restored. If no check is
                // pending, the error is ignored and no time request is made.
                if (licenseState.LicenseUnitState is CheckingLicenseUnitState checkingLicenseUnitState)
                {
                    // FromState is the unit that CheckLicenseMessage wrapped, so a user with an
                    // earlier license keeps it when the fetch fails.
                    state = licenseState.WithLicenseUnitState(checkingLicenseUnitState.FromState);

                    var effect = new RequestTimeLicenseEffect();

                    return (state, effect);
                }
            }

            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
