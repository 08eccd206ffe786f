using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Stores the whole user guide.
/// </summary>
public sealed class SaveUserGuideEffect : IApplicationEffect
{
    public SaveUserGuideEffect(UserGuideState state)
    {
        State = state;
    }

    public UserGuideState State { get; }
}
