/*
 * Handles the server's reply to an e-mail login request. It moves to
 * WaitingForAutoLoginLicenseState, which holds the fingerprint, this message's e-mail address and
 * the partial password token. It also asks for the user's info with that token. The same move is
 * made whether the request came from a normal login or from a trial sign-up, and in any other
 * state the reply is ignored.
 */
using System;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message containing the response of an e-mail login request.
    /// </summary>
    public sealed class EmailLoginResponseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the EmailLoginResponseMessage class.
        /// </summary>
        /// <param name="emailAddress">The e-mail address.</param>
        /// <param name="token">The request token.</param>
        public EmailLoginResponseMessage(string emailAddress, PartialPasswordToken token)
        {
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
            this.Token = token ?? throw new ArgumentNullException(nameof(token));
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

        /// <summary>
        /// Gets the request token.
        /// </summary>
        public PartialPasswordToken Token
        {
            get;
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            // Login path: SetEmailAddressMessage and UpdateFingerprintMessage both put the state
            // into LoggingInUserLicenseState before requesting the login e-mail.
            if (state is LoggingInUserLicenseState loggingInUserState)
            {
                var loggingInWithPasswordState = new WaitingForAutoLoginLicenseState(loggingInUserState.Fingerprint, this.EmailAddress, this.Token);

                var effect = new FetchUserInfoLicenseEffect(loggingInUserState.Fingerprint, this.Token);

                return (loggingInWithPasswordState, effect);
            }

            // Trial path: RegisterNameForTrialLicenseMessage leaves the state in
            // SigningUpForTrialLicenseState, so the sign-up reply takes the same route as a login.
            if (state is SigningUpForTrialLicenseState signingUpForTrialState)
            {
                var waitingForAutoLoginState = new WaitingForAutoLoginLicenseState(signingUpForTrialState.Fingerprint, this.EmailAddress, this.Token);

                var effect = new FetchUserInfoLicenseEffect(signingUpForTrialState.Fingerprint, this.Token);
                return (waitingForAutoLoginState, effect);
            }

            // A reply that arrives in any other state, for example after ErrorLicenseMessage has
            // switched to ErrorLoggingInUserLicenseState, is dropped without an effect.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
