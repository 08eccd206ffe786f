using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Stores which user guide items were seen and which are not yet reported.
/// </summary>
public sealed class SaveUserGuideConsumptionEffect : IApplicationEffect
{
    public SaveUserGuideConsumptionEffect(UserGuideState state)
    {
        State = state;
    }

    public UserGuideState State { get; }
}
