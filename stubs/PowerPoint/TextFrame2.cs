// Stand-in for Microsoft.Office.Interop.PowerPoint.TextFrame2, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface TextFrame2
    {
        MsoAutoSize AutoSize { get; set; }
        TextColumn2 Column { get; }
        MsoHorizontalAnchor HorizontalAnchor { get; set; }
        float MarginBottom { get; set; }
        float MarginLeft { get; set; }
        float MarginRight { get; set; }
        float MarginTop { get; set; }
        MsoTextOrientation Orientation { get; set; }
        TextRange2 TextRange { get; }
        MsoVerticalAnchor VerticalAnchor { get; set; }
        MsoWarpFormat WarpFormat { get; set; }
        MsoPresetTextEffect WordArtFormat { get; set; }
        MsoTriState WordWrap { get; set; }
    }
}
