/*
 * Uses a supplied current time to validate the license unit and decide what to show the user.
 * UpdateLicenseUnitState compares the unit's renew-before value with the time and sets Expired,
 * OutOfDate or Valid. CheckLicenseUnitState stores that result in the state. It returns a trial
 * prompt or a notification only for a non-manual state with a user whose unit was still Unchecked.
 * Since every update replaces Unchecked, this happens once per newly loaded or fetched unit.
 */
using System;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message containing the current time.
    /// </summary>
    public sealed class TimeLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TimeLicenseMessage class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        public TimeLicenseMessage(DateTime timestamp)
        {
            this.Timestamp = timestamp;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        public DateTime Timestamp
        {
            get;
        }

        #endregion

        #region Methods

        private (ILicenseState state, IStateMachineEffect effect) CheckLicenseUnitState(LicenseState state, LicenseUnitState licenseUnitState)
        {
            // The old validation state is read first, because UpdateLicenseUnitState always
            // replaces it and the Unchecked test below needs the old value.
            var lastState = licenseUnitState.ValidationState;

            licenseUnitState = this.UpdateLicenseUnitState(licenseUnitState);

            state = state.WithLicenseUnitState(licenseUnitState);

            // Manual states still get the new validation state, but never a prompt or
            // notification.
            if (!state.Manual)
            {
                if (state.User.HasValue && lastState == LicenseValidationState.Unchecked)
                {
                    switch (licenseUnitState.Information)
                    {
                        case PersonalTrialLicenseUnitInformation information:
                            {
                                // Trial units are matched on their information, whatever their
                                // validation state, so a trial prompt appears even when the unit
                                // is OutOfDate.
                                var daysLeft = (information.Expires - this.Timestamp).TotalDays;

                                // Math.Round rounds halves to even by default: 6.4 days gives 6,
                                // 6.5 gives 6 and 7.5 gives 8. A trial past its expiry gives zero
                                // or a negative count, such as -2 for -2.2 days.
                                return (state, new ShowTrialPromptLicenseEffect((int)Math.Round(daysLeft), state.User.Value.Email, information));
                            }

                        case BusinessTrialAdminLicenseUnitInformation information:
                            {
                                var daysLeft = (information.Expires - this.Timestamp).TotalDays;

                                return (state, new ShowTrialPromptLicenseEffect((int)Math.Round(daysLeft), state.User.Value.Email, information));
                            }

                        case BusinessTrialMemberLicenseUnitInformation information:
                            {
                                var daysLeft = (information.Expires - this.Timestamp).TotalDays;

                                return (state, new ShowTrialPromptLicenseEffect((int)Math.Round(daysLeft), state.User.Value.Email, information));
                            }

                        default:
                            {
                                // Units that are not trials get a notification only when Expired
                                // or OutOfDate.
                                switch (licenseUnitState.ValidationState)
                                {
                                    case LicenseValidationState.Expired:
                                        return (state, new ShowNotificationLicenseEffect("Grunt license has expired."));

                                    case LicenseValidationState.OutOfDate:
                                        return (state, new ShowNotificationLicenseEffect("Grunt license is stale. Internet connection is required."));
                                }

                                // A Valid unit falls through to no effect.
                                break;
                            }
                    }
                }
            }

            return (state, StateMachineEffect.None);
        }

        private LicenseUnitState UpdateLicenseUnitState(LicenseUnitState licenseUnitState)
        {
            // RenewBefore is compared with DateTime.Ticks, so it is a tick count, and zero is
            // treated as expired outright.
            if (licenseUnitState.RenewBefore == 0)
            {
                return licenseUnitState.WithValidationState(LicenseValidationState.Expired);
            }

            // A renew-before value earlier than the timestamp, even by one tick, gives OutOfDate.
            if (licenseUnitState.RenewBefore < this.Timestamp.Ticks)
            {
                return licenseUnitState.WithValidationState(LicenseValidationState.OutOfDate);
            }

            // A renew-before value equal to or later than the timestamp gives Valid.
            return licenseUnitState.WithValidationState(LicenseValidationState.Valid);
        }

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            if (state is LicenseState licenseState)
            {
                // Only a LicenseUnitState is validated.
                if (licenseState.LicenseUnitState is LicenseUnitState licenseUnitState)
                {
                    return this.CheckLicenseUnitState(licenseState, licenseUnitState);
                }
            }

            // Other unit types, and states that are not a LicenseState, are returned unchanged
            // with no effect.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
