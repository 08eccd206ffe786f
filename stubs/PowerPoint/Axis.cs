// Stand-in for Microsoft.Office.Interop.PowerPoint.Axis, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Axis
    {
        ChartBorder Border { get; }
        XlCategoryType CategoryType { get; set; }
        ChartFormat Format { get; }
        bool HasMajorGridlines { get; set; }
        Gridlines MajorGridlines { get; }
        XlTickMark MajorTickMark { get; set; }
        double MajorUnit { get; set; }
        double MaximumScale { get; set; }
        double MinimumScale { get; set; }
        TickLabels TickLabels { get; }
    }
}
