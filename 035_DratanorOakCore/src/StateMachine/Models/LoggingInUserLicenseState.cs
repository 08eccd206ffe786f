/*
 * Marker license state that carries no data of its own.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class LoggingInUserLicenseState : ILicenseState
{
}
