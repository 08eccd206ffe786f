/*
 * Stores the given user guide state in the application state, whatever was there before, and
 * returns a RequestTimeEffect with it.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class LoadUserGuideResultMessage : IApplicationMessage
    {
        public UserGuideState State { get; }

        public LoadUserGuideResultMessage(UserGuideState state)
        {
            State = state;
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state) => (state.WithUserGuide(State), new RequestTimeEffect());
    }
}
