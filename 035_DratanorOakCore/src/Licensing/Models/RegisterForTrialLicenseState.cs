/*
 * License state holding the fingerprint and email address for trial registration; neither value is
 * checked for null.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class RegisterForTrialLicenseState : ILicenseState
    {
        public RegisterForTrialLicenseState(string fingerprint, string emailAddress)
        {
            Fingerprint = fingerprint;
            EmailAddress = emailAddress;
        }

        public string EmailAddress { get; }
        public string Fingerprint { get; }
    }
}
