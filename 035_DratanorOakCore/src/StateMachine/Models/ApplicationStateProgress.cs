/*
 * Coarse application progress: loading, running or upgrading; Loading, at value 0, is the default.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public enum ApplicationStateProgress
{
    Loading,
    Running,
    Upgrading
}
