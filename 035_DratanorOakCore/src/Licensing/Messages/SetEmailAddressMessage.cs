/*
 * Starts an e-mail login from a LicenseState, with or without a user, or from a failed login. It
 * moves to LoggingInUserLicenseState with the same fingerprint and requests a login e-mail for the
 * given address. The address is not kept in the new state; EmailLoginResponseMessage carries its
 * own address.
 */
using System;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for setting the e-mail address of a license.
    /// </summary>
    public sealed class SetEmailAddressMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SetEmailAddressMessage class.
        /// </summary>
        /// <param name="emailAddress">The e-mail address.</param>
        public SetEmailAddressMessage(string emailAddress)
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
            // Any LicenseState qualifies, so an existing user and license unit are dropped from
            // the state here.
            if (state is LicenseState licenseState)
            {
                var loggingInWithPasswordState = new LoggingInUserLicenseState(licenseState.Fingerprint);

                var effect = new RequestEmailLoginEffect(this.EmailAddress);

                return (loggingInWithPasswordState, effect);
            }

            // This is the retry path after ErrorLicenseMessage.
            if (state is ErrorLoggingInUserLicenseState errorLoggingInWithPasswordState)
            {
                var loggingInWithPasswordState = new LoggingInUserLicenseState(errorLoggingInWithPasswordState.Fingerprint);

                var effect = new RequestEmailLoginEffect(this.EmailAddress);

                return (loggingInWithPasswordState, effect);
            }

            // Other states ignore the request, including one that is already logging in.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
