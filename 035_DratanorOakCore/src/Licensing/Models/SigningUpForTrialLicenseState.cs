/*
 * License state with the same two values as RegisterForTrialLicenseState, told apart from it only
 * by type; neither value is null-checked.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class SigningUpForTrialLicenseState : ILicenseState
    {
        public SigningUpForTrialLicenseState(string fingerprint, string emailAddress)
        {
            Fingerprint = fingerprint;
            EmailAddress = emailAddress;
        }

        public string EmailAddress { get; }
        public string Fingerprint { get; }
    }
}
