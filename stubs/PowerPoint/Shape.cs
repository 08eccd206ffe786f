// Stand-in for Microsoft.Office.Interop.PowerPoint.Shape, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Shape
    {
        Adjustments Adjustments { get; }
        Microsoft.Office.Core.MsoAutoShapeType AutoShapeType { get; set; }
        Chart Chart { get; }
        Microsoft.Office.Core.MsoTriState Connector { get; }
        ConnectorFormat ConnectorFormat { get; }
        void Delete();
        FillFormat Fill { get; }
        Microsoft.Office.Core.GlowFormat Glow { get; }
        GroupShapes GroupItems { get; }
        Microsoft.Office.Core.MsoTriState HasTextFrame { get; }
        float Height { get; set; }
        Microsoft.Office.Core.MsoTriState HorizontalFlip { get; }
        int Id { get; }
        void IncrementLeft(float Increment);
        void IncrementTop(float Increment);
        float Left { get; set; }
        LineFormat Line { get; }
        Microsoft.Office.Core.MsoTriState LockAspectRatio { get; set; }
        string Name { get; set; }
        PlaceholderFormat PlaceholderFormat { get; }
        Microsoft.Office.Core.ReflectionFormat Reflection { get; }
        float Rotation { get; set; }
        void SetShapesDefaultProperties();
        ShadowFormat Shadow { get; }
        Microsoft.Office.Core.MsoShapeStyleIndex ShapeStyle { get; set; }
        Microsoft.Office.Core.SoftEdgeFormat SoftEdge { get; }
        Table Table { get; }
        Tags Tags { get; }
        TextFrame2 TextFrame2 { get; }
        ThreeDFormat ThreeD { get; }
        float Top { get; set; }
        Microsoft.Office.Core.MsoShapeType Type { get; }
        Microsoft.Office.Core.MsoTriState VerticalFlip { get; }
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
        float Width { get; set; }
        void ZOrder(Microsoft.Office.Core.MsoZOrderCmd ZOrderCmd);
        int ZOrderPosition { get; }
    }
}
