/*
 * Pop-up view naming a YouTube video by its id under a given title; neither value is checked for
 * null.
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public sealed class YoutubeView : IApplicationView
{
    public YoutubeView(string title, string youtubeId)
    {
        Title = title;
        YoutubeId = youtubeId;
    }

    public string Title { get; }

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;

    public string YoutubeId { get; }
}
