namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Creates a Tools licence for a mail address without an account.
/// </summary>
public sealed class SignUpForToolsEffect : IApplicationEffect
{
    public SignUpForToolsEffect(string emailAddress)
    {
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }
}
