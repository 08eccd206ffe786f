namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the render gallery (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowRenderGalleryCommand
    {
    }
}
