// Stand-in for Microsoft.Office.Interop.PowerPoint.DataLabel, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface DataLabel
    {
        bool AutoText { get; set; }
        ChartFont Font { get; }
        string NumberFormatLocal { get; set; }
        dynamic ShowValue { get; set; }
        string Text { get; set; }
    }
}
