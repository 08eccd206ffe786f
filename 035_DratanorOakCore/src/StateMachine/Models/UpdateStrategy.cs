/*
 * Whether updates are disabled, automatic or manual; Disabled is the default value.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public enum UpdateStrategy
{
    Disabled,
    Automatic,
    Manual
}
