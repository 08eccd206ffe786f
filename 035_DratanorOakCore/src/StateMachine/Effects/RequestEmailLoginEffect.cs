namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Asks the web service to send a sign-in mail.
/// </summary>
public sealed class RequestEmailLoginEffect : IApplicationEffect
{
    public RequestEmailLoginEffect(string emailAddress)
    {
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }
}
