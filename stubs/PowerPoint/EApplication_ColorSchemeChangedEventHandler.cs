// Stand-in for Microsoft.Office.Interop.PowerPoint.EApplication_ColorSchemeChangedEventHandler, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_ColorSchemeChangedEventHandler(SlideRange SldRange);
}
