/*
 * Turns stored license data into the first real state, acting only while the state is
 * UnloadedLicenseState. Data without an e-mail gives a logged-out LicenseState. Data saved under a
 * different fingerprint gives FingerprintMismatchLicenseState. Otherwise the user and license unit
 * are rebuilt from storage, and a new fetch of the license unit is requested. The stored unit is
 * kept only if all its signed fields are present and its signature verifies.
 */
using System;
using Dratanor.Library.Serializable;
using Dratanor.Licensing;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using Dratanor.Foundation;
using LicenseState = Dratanor.Oak.Core.Licensing.Models.LicenseState;
using StoredLicenseData = Dratanor.Oak.Core.StateMachine.Models.StoredLicenseData;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message containing the result of a license load operation.
    /// </summary>
    public sealed class LoadResultLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LoadResultLicenseMessage class.
        /// </summary>
        /// <param name="data">The stored license data.</param>
        public LoadResultLicenseMessage(StoredLicenseData data)
        {
            this.Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the stored license data.
        /// </summary>
        public StoredLicenseData Data
        {
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns NoLicenseUnitState if any signed field is missing or if the signature over
        /// e-mail, fingerprint, renew-before and capabilities does not verify.
        /// </summary>
        private static ILicenseUnitState CreateLicenseUnit(StoredLicenseData data)
        {
            if (data.Signature is null || data.Fingerprint is null || data.Email is null || !data.RenewBefore.HasValue || !data.Capabilities.HasValue)
            {
                return new NoLicenseUnitState();
            }

            var signature = data.Signature;
            var email = data.Email;
            var fingerprint = data.Fingerprint;
            var renewBefore = data.RenewBefore.Value;
            // Capabilities are stored as a number and cast back to the LicenseCapability enum
            // before verification.
            var capabilities = (LicenseCapability)data.Capabilities.Value;

            var verified = new LicenseVerification().VerifySignature(signature, email, fingerprint, renewBefore, capabilities);

            if (!verified)
            {
                return new NoLicenseUnitState();
            }

            // Information is not among the verified values, so it is carried over exactly as
            // stored.
            var information = data.Information;

            // Unchecked lets the next TimeLicenseMessage validate the expiry and decide on
            // prompts.
            return new LicenseUnitState(data.RenewBefore.Value, (LicenseCapability)data.Capabilities.Value, data.Signature, information, LicenseValidationState.Unchecked);
        }

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is UnloadedLicenseState unloadedState)
            {
                // No stored e-mail means nobody was logged in. The result has no user, no license
                // unit and Manual false, and no fetch is started.
                if (this.Data.Email is null)
                {
                    var loggedOutState = new LicenseState(unloadedState.Fingerprint, Maybe<UserAccount>.Empty, new NoLicenseUnitState(), false);

                    return (loggedOutState, StateMachineEffect.None);
                }

                // The current machine's fingerprint must equal the stored one; if it differs, the
                // stored license is not used. UpdateFingerprintMessage leads on from the mismatch
                // state.
                if (unloadedState.Fingerprint != this.Data.Fingerprint)
                {
                    var mismatchState = new FingerprintMismatchLicenseState(unloadedState.Fingerprint, this.Data.Fingerprint, this.Data.Email);

                    return (mismatchState, StateMachineEffect.None);
                }

                var email = this.Data.Email;
                // The access token is not restored, so the rebuilt account has the e-mail and the
                // stored name, if there is one.
                var user = new UserAccount(email, this.Data.Name ?? Maybe<string>.Empty, Maybe<string>.Empty);

                // Because of the check above, the stored fingerprint used in verification equals
                // the current one.
                var licenseUnit = CreateLicenseUnit(this.Data);

                var loggingInState = new LicenseState(unloadedState.Fingerprint, user, licenseUnit, false);

                // No CheckingLicenseUnitState is set here, so if this fetch fails,
                // LicenseErrorResultLicenseMessage finds nothing to restore and the cached unit
                // simply stays.
                var effect = new Effects.FetchLicenseUnitLicenseEffect(loggingInState.Fingerprint, user.Email);

                return (loggingInState, effect);
            }

            // Once the state has left UnloadedLicenseState, later load results are ignored.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
