// Stand-in for Microsoft.Office.Interop.PowerPoint.PlotArea, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface PlotArea
    {
        double Height { get; set; }
        double InsideHeight { get; set; }
        double InsideLeft { get; set; }
        double InsideTop { get; set; }
        double InsideWidth { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
    }
}
