using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing
{
    /// <summary>
    /// A message of the licence state machine.
    /// </summary>
    public interface ILicenseMessage : IStateMachineMessage<ILicenseState>
    {
    }
}
