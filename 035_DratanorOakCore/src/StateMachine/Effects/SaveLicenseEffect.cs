using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Stores the licence part of the application state.
/// </summary>
public sealed class SaveLicenseEffect : IApplicationEffect
{
    public SaveLicenseEffect(ApplicationState sessionState)
    {
        SessionState = sessionState;
    }

    public ApplicationState SessionState { get; }
}
