/*
 * Data-free pop-up view with the fixed title "Welcome".
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public sealed class WelcomeView : IApplicationView
{
    public string Title => "Welcome";

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}
