/*
 * Picks between the Pro and Tools installer variants; Pro is the default value.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public enum InstallerVariant
{
    Pro,
    Tools
}
