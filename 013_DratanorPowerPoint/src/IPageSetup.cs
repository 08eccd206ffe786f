/*
 * Gives the slide width and height as read-only floats.
 */
namespace Dratanor.PowerPoint
{
    public interface IPageSetup
    {
        float SlideHeight { get; }
        float SlideWidth { get; }
    }
}
