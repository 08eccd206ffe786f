// Stand-in for Microsoft.Office.Interop.PowerPoint.CustomLayout, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface CustomLayout
    {
        ShapeRange Background { get; }
        CustomerData CustomerData { get; }
        Design Design { get; }
        Guides Guides { get; }
        float Height { get; }
        string MatchingName { get; set; }
        string Name { get; set; }
        Shapes Shapes { get; }
        float Width { get; }
    }
}
