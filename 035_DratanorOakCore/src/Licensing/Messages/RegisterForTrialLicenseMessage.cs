using System;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for setting a license to trial.
    /// </summary>
    public sealed class RegisterForTrialLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the RegisterForTrialLicenseMessage class.
        /// </summary>
        /// <param name="emailAddress">The e-mail address.</param>
        public RegisterForTrialLicenseMessage(string emailAddress)
        {
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the e-mail address.
        /// </summary>
        public string EmailAddress
        {
            get;
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            // Trial registration starts only from a login in progress and keeps that login's
            // fingerprint.
            if (state is LoggingInUserLicenseState loggingInUserState)
            {
                // No effect is run yet; the sign-up request waits until
                // RegisterNameForTrialLicenseMessage supplies the name.
                var registerForTrialLicenseState = new RegisterForTrialLicenseState(loggingInUserState.Fingerprint, this.EmailAddress);

                return (registerForTrialLicenseState, StateMachineEffect.None);
            }

            // Outside a login in progress, the request is ignored.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
