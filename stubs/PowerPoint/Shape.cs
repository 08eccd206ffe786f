// Stand-in for Microsoft.Office.Interop.PowerPoint.Shape, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Shape
    {
        Adjustments Adjustments { get; }
        MsoAutoShapeType AutoShapeType { get; set; }
        Chart Chart { get; }
        MsoTriState Connector { get; }
        ConnectorFormat ConnectorFormat { get; }
        void Delete();
        FillFormat Fill { get; }
        GlowFormat Glow { get; }
        GroupShapes GroupItems { get; }
        MsoTriState HasTextFrame { get; }
        float Height { get; set; }
        MsoTriState HorizontalFlip { get; }
        int Id { get; }
        void IncrementLeft(float Increment);
        void IncrementTop(float Increment);
        float Left { get; set; }
        LineFormat Line { get; }
        MsoTriState LockAspectRatio { get; set; }
        string Name { get; set; }
        PlaceholderFormat PlaceholderFormat { get; }
        ReflectionFormat Reflection { get; }
        float Rotation { get; set; }
        void SetShapesDefaultProperties();
        ShadowFormat Shadow { get; }
        MsoShapeStyleIndex ShapeStyle { get; set; }
        SoftEdgeFormat SoftEdge { get; }
        Table Table { get; }
        Tags Tags { get; }
        TextFrame2 TextFrame2 { get; }
        ThreeDFormat ThreeD { get; }
        float Top { get; set; }
        MsoShapeType Type { get; }
        MsoTriState VerticalFlip { get; }
        MsoTriState Visible { get; set; }
        float Width { get; set; }
        void ZOrder(MsoZOrderCmd ZOrderCmd);
        int ZOrderPosition { get; }
    }
}
