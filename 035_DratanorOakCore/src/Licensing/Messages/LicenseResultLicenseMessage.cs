/*
 * Applies a fetched license to a logged-in user. The result becomes the new license unit, the
 * updated state is saved, and the time is requested so the unit can be validated. Any checking
 * state set earlier is replaced, not unwrapped.
 */
using Dratanor.Library.Serializable;
using Dratanor.Licensing;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using Dratanor.Foundation;
using LicenseState = Dratanor.Oak.Core.Licensing.Models.LicenseState;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message containing the result of a license state.
    /// </summary>
    public sealed class LicenseResultLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LicenseResultLicenseMessage class.
        /// </summary>
        /// <param name="licenseResult">The license result.</param>
        public LicenseResultLicenseMessage(Maybe<LicenseResult> licenseResult)
        {
            this.LicenseResult = licenseResult;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the license result.
        /// </summary>
        public Maybe<LicenseResult> LicenseResult
        {
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the unit from the fetched result. An empty result gives NoLicenseUnitState, so
        /// the user is left without a license.
        /// </summary>
        private ILicenseUnitState CreateLicenseUnit()
        {
            if (this.LicenseResult.HasValue)
            {
                var result = this.LicenseResult.Value;

                // The unit starts as Unchecked, so the following TimeLicenseMessage treats it as
                // new and may show a trial prompt or a notification once.
                return new LicenseUnitState(result.RenewBefore, result.Capabilities, result.Signature, result.Unit, LicenseValidationState.Unchecked);
            }

            return new NoLicenseUnitState();
        }

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            // Other state types, or a LicenseState without a user, ignore the result. For example,
            // a fetch that finishes once the user is gone changes nothing.
            if (state is LicenseState licenseState && licenseState.User.HasValue)
            {
                licenseState = licenseState.WithLicenseUnitState(CreateLicenseUnit());

                // The saved state already holds the new unit, still marked Unchecked, and the time
                // request is batched with the save in the same update.
                var effect = StateMachineEffect.Batch(
                    new SaveLicenseEffect(licenseState),
                    new RequestTimeLicenseEffect());

                return (licenseState, effect);
            }

            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
