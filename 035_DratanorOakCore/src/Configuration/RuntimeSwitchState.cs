/*
 * Carries one switch and its new value as a change notification.
 */
namespace Dratanor.Oak.Core.Configuration;

public class RuntimeSwitchState
{
    public RuntimeSwitchState(RuntimeSwitch @switch, bool value)
    {
        Switch = @switch;
        Value = value;
    }

    public RuntimeSwitch Switch { get; }

    public bool Value { get; }
}
