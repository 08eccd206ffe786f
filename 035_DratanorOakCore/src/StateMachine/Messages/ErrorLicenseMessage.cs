using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;



namespace Dratanor.Oak.Core.StateMachine.Messages
{
    /// <summary>
    /// This message is produced when there is a controlled error when trying to login to Oak
    /// Producing an <see cref="ErrorLicenseMessage"/> will cause the state machine to display an
    /// error message to the user in the UI.
    /// </summary>
    public sealed class ErrorLicenseMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            return (state.WithLicense(new ErrorLoggingInUserLicenseState()), StateMachineEffect.None);
        }
    }
}
