namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Starts the trial of the signed-in user.
/// </summary>
public sealed class StartTrialEffect : IApplicationEffect
{
    public StartTrialEffect(string email, string fingerprint)
    {
        Email = email;
        Fingerprint = fingerprint;
    }

    public string Email { get; }
    public string Fingerprint { get; }
}
