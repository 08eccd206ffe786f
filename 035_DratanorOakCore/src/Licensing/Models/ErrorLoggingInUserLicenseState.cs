/*
 * License state after a failed user login, carrying only the fingerprint; unlike
 * UnloadedLicenseState, it accepts a null fingerprint.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class ErrorLoggingInUserLicenseState : ILicenseState
    {

        #region Constructor
        public ErrorLoggingInUserLicenseState(string fingerprint)
        {
            Fingerprint = fingerprint;
        }
        #endregion

        #region Properties
        public string Fingerprint { get; }
        #endregion
    }
}
