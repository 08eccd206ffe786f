/*
 * License state holding a stored fingerprint and an email address; neither value is checked for
 * null.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class FingerprintMismatchLicenseState : ILicenseState
{
    public FingerprintMismatchLicenseState(string stored, string emailAddress)
    {
        Stored = stored;
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }

    public string Stored { get; }
}
