namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Fetches the user guide the web service holds for the signed-in user.
/// </summary>
public sealed class FetchUserGuideEffect : IApplicationEffect
{
    public FetchUserGuideEffect(string email, string fingerprint)
    {
        Email = email;
        Fingerprint = fingerprint;
    }

    public string Email { get; }
    public string Fingerprint { get; }
}
