/*
 * Stands in for a license manager with a fixed license that is always valid. Every read of State
 * builds a new license state for a preset developer account. That state has one unit holding all
 * seven listed capabilities and a Valid validation state. Load does nothing, and every other
 * command throws NotSupportedException, so the login, trial and fingerprint flows cannot run
 * through this class. StateChanged is exposed, but this class never raises it, so subscribers only
 * ever get the State they read themselves.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// This license manager will always return a license even when building in debug mode.
    /// </summary>
    [Obsolete]
    public sealed class DeveloperLicenseManager : ILicenseManager
    {
        private EventSource<ILicenseManager, StateChangedEventArgs<ILicenseState>> _stateChanged;

        public ILicenseState State
        {
            get
            {
                // Each get returns a fresh instance, so two reads match in content but are never
                // the same reference. Nothing here reacts to Load or to any other call.
                return new LicenseState("",
                    new UserAccount("developer@vendor.example",
                        Maybe<string>.Empty,
                        Maybe<string>.Empty),
                    new LicenseUnitState(1,
                        LicenseCapability.OAK2d | LicenseCapability.OAK3d | LicenseCapability.Editor3d | LicenseCapability.Drawing2d | LicenseCapability.Drawing3d | LicenseCapability.ExcelImport | LicenseCapability.ExcelExport,
                        "",
                        new PersonalFreeLicenseUnitInformation(new DateTime(1, DateTimeKind.Utc), ""),
                        LicenseValidationState.Valid),
                    false);
            }
        }

        /// <summary>
        /// Invoked when State changes.
        /// </summary>
        public IEvent<ILicenseManager, StateChangedEventArgs<ILicenseState>> StateChanged => _stateChanged.Get();

        /// <summary>
        /// Signals that the user wants to cancel the login process. 
        /// </summary>
        public void Cancel()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This will check the state of the license when running online.
        /// </summary>
        public void CheckLicense()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clears license state.
        /// </summary>
        public void Clear()
        {
            // Unlike the other unsupported commands, this one throws with a message, so the reason
            // shows up in logs and exception text.
            throw new NotSupportedException("Developer license cannot be cleared");
        }

        /// <summary>
        /// Loads the saved license file.
        /// </summary>
        public void Load()
        {
        }

        /// <summary>
        /// Used in the event of only having a first and last name, but still needing to create a trial license.
        /// </summary>
        public void RegisterForTrial(string inputFirstName, string inputLastName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This will request an auto login through the website using email only.
        /// </summary>
        public void RequestAutoLogin(string emailAddress)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Used in the event of a machine needing to load a new fingerprint from the website.
        /// </summary>
        public void UpdateFingerprint()
        {
            throw new NotSupportedException();
        }
    }
}
