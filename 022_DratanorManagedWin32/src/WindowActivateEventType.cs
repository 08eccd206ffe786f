/*
 * Activation states, decoded from the low word of an ACTIVATE message's wParam by the Activate
 * operator.
 */
namespace Dratanor.ManagedWin32;

public enum WindowActivateEventType
{
    Inactivate = 0,
    Activate = 1,
    ClickActivate = 2,
}
