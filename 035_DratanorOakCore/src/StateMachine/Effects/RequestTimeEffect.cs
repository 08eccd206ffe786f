namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Asks for the current time, which re-validates the licence and drives the periodic checks.
/// </summary>
public sealed class RequestTimeEffect : IApplicationEffect
{
}
