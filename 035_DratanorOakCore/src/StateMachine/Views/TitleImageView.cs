/*
 * Pop-up view that shows a title with an image named by its id; both values are stored unchecked.
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public class TitleImageView : IApplicationView
{
    public TitleImageView(string title, string imageId)
    {
        Title = title;
        ImageId = imageId;
    }

    public string ImageId { get; }

    public string Title { get; }

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}
