/*
 * Marks a pending e-mail login as failed. Only LoggingInUserLicenseState becomes
 * ErrorLoggingInUserLicenseState, and it keeps its fingerprint.
 */
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for setting the license state to error.
    /// </summary>
    public sealed class ErrorLicenseMessage : ILicenseMessage
    {
        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is LoggingInUserLicenseState loggingInUserState)
            {
                // From this error state, SetEmailAddressMessage can start a new login attempt.
                var errorState = new ErrorLoggingInUserLicenseState(loggingInUserState.Fingerprint);

                return (errorState, StateMachineEffect.None);
            }

            // Every other state passes through unchanged.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
