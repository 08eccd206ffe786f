namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the collision boxes over the slide (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowCollisionBoxOverlayCommand
    {
    }
}
