// Stand-in for Microsoft.Office.Interop.PowerPoint.Shapes, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Shapes
    {
        Shape AddLine(float BeginX, float BeginY, float EndX, float EndY);
        Shape AddPicture2(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1, MsoPictureCompress compress = MsoPictureCompress.msoPictureCompressDocDefault);
        Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height);
        Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height);
        FreeformBuilder BuildFreeform(MsoEditingType EditingType, float X1, float Y1);
        int Count { get; }
        ShapeRange Paste();
        ShapeRange Range(object Index);
        Shape this[object Index] { get; }
    }
}
