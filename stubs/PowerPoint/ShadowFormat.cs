// Stand-in for Microsoft.Office.Interop.PowerPoint.ShadowFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ShadowFormat
    {
        float Blur { get; set; }
        ColorFormat ForeColor { get; }
        MsoTriState Obscured { get; set; }
        float OffsetX { get; set; }
        float OffsetY { get; set; }
        MsoTriState RotateWithShape { get; set; }
        float Size { get; set; }
        MsoShadowStyle Style { get; set; }
        float Transparency { get; set; }
        MsoShadowType Type { get; set; }
        MsoTriState Visible { get; set; }
    }
}
