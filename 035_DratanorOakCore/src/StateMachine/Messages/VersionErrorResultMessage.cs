/*
 * A failed version check changes no state and only requests the time, the same follow-up a version
 * result without update information gives.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class VersionErrorResultMessage : IApplicationMessage
{
    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        return (
            state,
            new RequestTimeEffect()
        );
    }
}
