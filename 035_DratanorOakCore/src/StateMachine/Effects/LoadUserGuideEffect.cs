namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Loads the stored user guide.
/// </summary>
public sealed class LoadUserGuideEffect : IApplicationEffect
{
}
