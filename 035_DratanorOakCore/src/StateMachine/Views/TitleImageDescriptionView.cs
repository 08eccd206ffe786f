/*
 * Pop-up view combining a title, an image identifier and body text, all stored as given; the view
 * type is always PopUp.
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public class TitleImageDescriptionView : IApplicationView
{
    public TitleImageDescriptionView(string title, string imageId, string body)
    {
        Title = title;
        ImageId = imageId;
        Body = body;
    }

    public string Body { get; }
    public string ImageId { get; }

    public string Title { get; }

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}
