/*
 * License state while a user login is running, holding only the fingerprint, which may be null
 * here.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class LoggingInUserLicenseState : ILicenseState
    {

        #region Constructor
        public LoggingInUserLicenseState(string fingerprint)
        {
            Fingerprint = fingerprint;
        }
        #endregion

        #region Properties
        public string Fingerprint { get; }
        #endregion
    }
}
