/*
 * Requests a downgrade to a reader license for a logged-in user. The effect creates the reader
 * license and then answers with CheckLicenseMessage, which fetches the license again.
 */
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for downgrading a personal license to a reader license.
    /// </summary>
    public sealed class DowngradeToReaderMessage : ILicenseMessage
    {
        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is LicenseState licenseState && licenseState.User.HasValue)
            {
                var effect = new Effects.DowngradeToReaderEffect(licenseState.User.Value.Email, licenseState.Fingerprint);

                // The state is returned as it is, and the license unit only changes once that
                // re-check runs.
                return (state, effect);
            }

            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
