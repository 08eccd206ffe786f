/*
 * Immutable license state for a loaded license: fingerprint, optional user account, the license
 * unit's state and a manual flag. Fingerprint and unit state are required, while an absent user is
 * an empty Maybe rather than null. A change is made by building a new instance, as
 * WithLicenseUnitState does.
 */
using Dratanor.Library.Serializable;
using Dratanor.WebApi.Models;
using System;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class LicenseState : ILicenseState
    {

        #region Constructor
        public LicenseState(string fingerprint, Maybe<UserAccount> user, ILicenseUnitState licenseUnitState, bool manual)
        {
            Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
            User = user;
            LicenseUnitState = licenseUnitState ?? throw new ArgumentNullException(nameof(licenseUnitState));
            Manual = manual;
        }
        #endregion


        #region properties
        public string Fingerprint { get; }

        public ILicenseUnitState LicenseUnitState { get; }
        public bool Manual { get; }
        public Maybe<UserAccount> User { get; }
        #endregion

        #region Overrides => String
        public override string ToString()
        {
            // Prints "None" for an empty Maybe, so ToString never reads Value of a missing user.
            string GetMaybeText<T>(Maybe<T> value) where T : class
            {
                return value.HasValue ? value.Value.ToString() : "None";
            }

            return $"[LicenseState] Fingerprint: {Fingerprint} User: {GetMaybeText(User)} LicenseUnitState: {LicenseUnitState} Manual: {Manual}";
        }
        #endregion

        #region With Methods
        /// <summary>
        /// All other values are copied unchanged. A null unit state throws here, just as it does in
        /// the constructor.
        /// </summary>
        public LicenseState WithLicenseUnitState(ILicenseUnitState licenseUnitState)
        {
            return new LicenseState(Fingerprint, User, licenseUnitState, Manual);
        }
        #endregion
    }
}
