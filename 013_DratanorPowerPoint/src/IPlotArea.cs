/*
 * Gives a plot area's position and size twice, as doubles: Left, Top, Width and Height for the
 * outer box, and the Inside variants for the inner box.
 */
namespace Dratanor.PowerPoint
{
    public interface IPlotArea
    {
        double Height { get; }
        double InsideHeight { get; }
        double InsideLeft { get; }
        double InsideTop { get; }
        double InsideWidth { get; }
        double Left { get; }
        double Top { get; }
        double Width { get; }
    }
}
