/*
 * Pairs a machine fingerprint with an email address; both are stored as given, without null
 * checks.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public class MachineGrantAuthentication
{
    public MachineGrantAuthentication(string fingerprint, string emailAddress)
    {
        Fingerprint = fingerprint;
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }

    public string Fingerprint { get; }
}
