/*
 * License state holding the runtime and stored fingerprint values together with an email address;
 * none of the three is checked for null.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class FingerprintMismatchLicenseState : ILicenseState
    {
        public FingerprintMismatchLicenseState(string runtime, string stored, string emailAddress)
        {
            Runtime = runtime;
            Stored = stored;
            EmailAddress = emailAddress;
        }

        public string EmailAddress { get; }
        public string Runtime { get; }
        public string Stored { get; }
    }
}
