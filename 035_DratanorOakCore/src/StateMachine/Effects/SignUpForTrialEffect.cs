namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Creates a trial licence for a new user.
/// </summary>
public sealed class SignUpForTrialEffect : IApplicationEffect
{
    public SignUpForTrialEffect(string emailAddress, string firstName, string lastName)
    {
        EmailAddress = emailAddress;
        FirstName = firstName;
        LastName = lastName;
    }

    public string EmailAddress { get; }
    public string FirstName { get; }
    public string LastName { get; }
}
