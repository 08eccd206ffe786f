using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.Oak.Core.Licensing.Models;
using StoredLicenseData = Dratanor.Oak.Core.StateMachine.Models.StoredLicenseData;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Stores the user and the licence unit of a state on this machine, so the next start loads them.
    /// </summary>
    public sealed class SaveLicenseEffect : ILicenseEffect<IEnvironment>
    {
        public SaveLicenseEffect(LicenseState licenseState)
        {
            this.LicenseState = licenseState ?? throw new ArgumentNullException(nameof(licenseState));
        }

        public LicenseState LicenseState
        {
            get;
        }

        /// <summary>
        /// A unit that is not a licence (none yet, or being checked) is stored without its licence
        /// values.
        /// </summary>
        public Task<ILicenseMessage> Run(IEnvironment environment)
        {
            var user = this.LicenseState.User;
            var email = user.HasValue ? user.Value.Email : null;
            var name = user.HasValue && user.Value.Name.HasValue ? user.Value.Name.Value : null;
            var unit = this.LicenseState.LicenseUnitState as LicenseUnitState;

            environment.StoreLicense(new StoredLicenseData(
                this.LicenseState.Fingerprint,
                email,
                name,
                unit?.RenewBefore,
                unit?.Signature,
                unit is null ? null : (int)unit.Capabilities,
                unit?.Information));

            return Task.FromResult<ILicenseMessage>(new NoLicenseMessage());
        }
    }
}
