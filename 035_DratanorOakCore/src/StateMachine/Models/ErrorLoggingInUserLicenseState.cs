/*
 * Marker license state with no data, told apart only by its type.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class ErrorLoggingInUserLicenseState : ILicenseState
{
}
