/*
 * Immutable bundle of license values as stored, with every value taken as given. Renewal time and
 * capabilities are nullable, so a missing stored entry can be represented. Capabilities is a plain
 * integer here rather than a LicenseCapability.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class StoredLicenseData
    {
        #region Constructor
        public StoredLicenseData(string fingerprint, string email, string name, long? renewBefore, string signature, int? capabilities, ILicenseUnitInformation information)
        {
            Fingerprint = fingerprint;
            Email = email;
            Name = name;
            RenewBefore = renewBefore;
            Signature = signature;
            Capabilities = capabilities;
            Information = information;
        }
        #endregion

        #region properties
        public int? Capabilities { get; }
        public string Email { get; }
        public string Fingerprint { get; }
        public ILicenseUnitInformation Information { get; }
        public string Name { get; }
        /// <summary>
        /// Null must be handled before building a LicenseUnitState, whose RenewBefore is a
        /// non-nullable long.
        /// </summary>
        public long? RenewBefore { get; }
        public string Signature { get; }
        #endregion
    }
}
