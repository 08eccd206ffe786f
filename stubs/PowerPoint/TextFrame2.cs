// Stand-in for Microsoft.Office.Interop.PowerPoint.TextFrame2, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface TextFrame2
    {
        Microsoft.Office.Core.MsoAutoSize AutoSize { get; set; }
        Microsoft.Office.Core.TextColumn2 Column { get; }
        Microsoft.Office.Core.MsoHorizontalAnchor HorizontalAnchor { get; set; }
        float MarginBottom { get; set; }
        float MarginLeft { get; set; }
        float MarginRight { get; set; }
        float MarginTop { get; set; }
        Microsoft.Office.Core.MsoTextOrientation Orientation { get; set; }
        Microsoft.Office.Core.TextRange2 TextRange { get; }
        Microsoft.Office.Core.MsoVerticalAnchor VerticalAnchor { get; set; }
        Microsoft.Office.Core.MsoWarpFormat WarpFormat { get; set; }
        Microsoft.Office.Core.MsoPresetTextEffect WordArtFormat { get; set; }
        Microsoft.Office.Core.MsoTriState WordWrap { get; set; }
    }
}
