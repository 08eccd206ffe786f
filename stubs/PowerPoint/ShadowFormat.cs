// Stand-in for Microsoft.Office.Interop.PowerPoint.ShadowFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ShadowFormat
    {
        float Blur { get; set; }
        ColorFormat ForeColor { get; }
        Microsoft.Office.Core.MsoTriState Obscured { get; set; }
        float OffsetX { get; set; }
        float OffsetY { get; set; }
        Microsoft.Office.Core.MsoTriState RotateWithShape { get; set; }
        float Size { get; set; }
        Microsoft.Office.Core.MsoShadowStyle Style { get; set; }
        float Transparency { get; set; }
        Microsoft.Office.Core.MsoShadowType Type { get; set; }
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
    }
}
