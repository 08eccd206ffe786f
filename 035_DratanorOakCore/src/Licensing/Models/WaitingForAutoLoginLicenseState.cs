/*
 * License state while an automatic login is pending, holding the fingerprint, the email address
 * and a partial password token, none of them null-checked. CancelLicenseMessage turns it into an
 * unloaded state that keeps only the fingerprint, which must then be non-null.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class WaitingForAutoLoginLicenseState : ILicenseState
    {
        public WaitingForAutoLoginLicenseState(string fingerprint, string emailAddress, PartialPasswordToken partialToken)
        {
            Fingerprint = fingerprint;
            EmailAddress = emailAddress;
            PartialToken = partialToken;
        }

        public string EmailAddress { get; }
        public string Fingerprint { get; }
        public PartialPasswordToken PartialToken { get; }
    }
}
