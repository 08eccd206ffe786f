namespace Dratanor.Oak.Core.StateMachine.Views;

/// <summary>
/// Represents a view that displays a full image.
/// </summary>
/// <param name="imageId">The identifier of the image to display.</param>
public class FullImageView(string imageId) : IApplicationView
{
    /// <summary>Gets the image identifier.</summary>
    public string ImageId { get; } = imageId;

    /// <summary>Gets the title of the view.</summary>
    public string Title => "Image";

    /// <summary>Gets the view type (popup).</summary>
    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}
