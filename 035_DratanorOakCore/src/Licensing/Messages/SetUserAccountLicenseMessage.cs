using System;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for setting the user account associated with a license.
    /// </summary>
    public sealed class SetUserAccountLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SetUserAccountLicenseMessage class.
        /// </summary>
        /// <param name="fingerprint">The machine fingerprint.</param>
        /// <param name="emailAddress">The e-mail address.</param>
        /// <param name="name">The license name.</param>
        /// <param name="accessToken">The access token.</param>
        /// <param name="manual">Whether or not the license state is manual.</param>
        public SetUserAccountLicenseMessage(string fingerprint, string emailAddress, Maybe<string> name, string accessToken, bool manual)
        {
            this.Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
            this.Name = name;
            this.AccessToken = accessToken ?? throw new ArgumentNullException(nameof(accessToken));
            this.Manual = manual;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the access token.
        /// </summary>
        public string AccessToken
        {
            get;
        }

        /// <summary>
        /// Gets the e-mail address.
        /// </summary>
        public string EmailAddress
        {
            get;
        }

        /// <summary>
        /// Gets the fingerprint of the machine.
        /// </summary>
        public string Fingerprint
        {
            get;
        }

        /// <summary>
        /// Gets whether the license state is manual.
        /// </summary>
        public bool Manual
        {
            get;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public Maybe<string> Name
        {
            get;
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            // The user is replaced in any state, with no check of the current state type.
            var user = new UserAccount(this.EmailAddress, this.Name, this.AccessToken);

            // The check is shown as pending from no license, so a failed fetch falls back to no
            // license rather than an earlier unit.
            var licenseUnit = new CheckingLicenseUnitState(new NoLicenseUnitState());

            // Fingerprint and Manual come from this message, not from the previous state.
            var newState = new LicenseState(this.Fingerprint, user, licenseUnit, this.Manual);

            var effect = new FetchLicenseUnitLicenseEffect(this.Fingerprint, this.EmailAddress);

            return (newState, effect);
        }

        #endregion
    }
}
