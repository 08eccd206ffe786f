using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine
{
    /// <summary>
    /// A message of the application state machine: it turns one application state into the next
    /// and names the effect to run.
    /// </summary>
    public interface IApplicationMessage : IStateMachineMessage<ApplicationState>
    {
    }
}
