/*
 * Tells whether a view is a container window or a pop-up; ContainerWindow is the default.
 */
namespace Dratanor.Oak.Core.StateMachine;

public enum ApplicationViewType
{
    ContainerWindow,
    PopUp
}
