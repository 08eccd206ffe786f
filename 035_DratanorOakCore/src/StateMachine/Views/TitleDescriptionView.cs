/*
 * Pop-up view with a title and body text; both are stored unchecked, and the view type is fixed.
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public class TitleDescriptionView : IApplicationView
{
    public TitleDescriptionView(string title, string body)
    {
        Title = title;
        Body = body;
    }

    public string Body { get; }

    public string Title { get; }

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}
