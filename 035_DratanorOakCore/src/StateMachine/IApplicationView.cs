/*
 * Gives a view's title and whether it shows as a container window or a pop-up.
 */
namespace Dratanor.Oak.Core.StateMachine;

public interface IApplicationView
{
    string Title { get; }
    ApplicationViewType ViewType { get; }
}
