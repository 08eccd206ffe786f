/*
 * Data-free license state; ToString returns a fixed tag for logging.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class NoUserLicenseState : ILicenseState
{
    public override string ToString()
    {
        return "[NoUserLicenseState]";
    }
}
