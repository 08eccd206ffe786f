/*
 * Carries the data for a sign-in: the user's email address, first and last name, access token and
 * machine fingerprint. The constructor stores each value exactly as given, null included, and
 * checks none of them.
 */
namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Signs the user in with a Microsoft access token.
/// </summary>
public sealed class MicrosoftLoginEffect : IApplicationEffect
{
    public MicrosoftLoginEffect(string emailAddress, string firstName, string lastName, string accessToken, string fingerprint)
    {
        EmailAddress = emailAddress;
        FirstName = firstName;
        LastName = lastName;
        AccessToken = accessToken;
        Fingerprint = fingerprint;
    }

    public string EmailAddress { get; }
    public string FirstName { get; }
    public string LastName { get; }
    public string AccessToken { get; }
    public string Fingerprint { get; }
}
