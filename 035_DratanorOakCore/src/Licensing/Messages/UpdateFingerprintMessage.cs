/*
 * Resolves a fingerprint mismatch by starting a new e-mail login. FingerprintMismatchLicenseState
 * becomes LoggingInUserLicenseState, and a login e-mail is requested for the address that was
 * saved with the stored license.
 */
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for updating the machine fingerprint.
    /// </summary>
    public sealed class UpdateFingerprintMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the UpdateFingerprintMessage class.
        /// </summary>
        public UpdateFingerprintMessage()
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is FingerprintMismatchLicenseState fingerprintMismatchState)
            {
                // The login state takes the mismatch state's Runtime value as its fingerprint.
                // From here the login follows the same path as one started by
                // SetEmailAddressMessage.
                var afterFingerprintState = new LoggingInUserLicenseState(fingerprintMismatchState.Runtime);

                var effect = new RequestEmailLoginEffect(fingerprintMismatchState.EmailAddress);

                return (afterFingerprintState, effect);
            }

            // Every other state is left unchanged with no effect.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
