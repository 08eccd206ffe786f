/*
 * Data-free license state that the second ApplicationState.Create starts with.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class UnloadedLicenseState : ILicenseState
{
}
