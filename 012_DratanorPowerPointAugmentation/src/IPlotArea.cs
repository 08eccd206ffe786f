/*
 * Read-only double-precision geometry of a chart plot area, giving the outer box and, through the
 * Inside-prefixed members, the inner box.
 */
namespace Dratanor.PowerPoint.Augmentation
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
