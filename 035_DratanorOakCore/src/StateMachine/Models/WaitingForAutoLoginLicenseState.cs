/*
 * License state held after a login response while AuthenticateUserEffect runs, recording which
 * machine fingerprint and email address it belongs to.
 */
#nullable enable
namespace Dratanor.Oak.Core.StateMachine.Models
{
    public sealed class WaitingForAutoLoginLicenseState : ILicenseState
    {
        public WaitingForAutoLoginLicenseState(string fingerprint, string emailAddress)
        {
            Fingerprint = fingerprint;
            EmailAddress = emailAddress;
        }

        public string EmailAddress { get; }
        public string Fingerprint { get; }
    }
}
