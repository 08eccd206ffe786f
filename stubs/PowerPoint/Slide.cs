// Stand-in for Microsoft.Office.Interop.PowerPoint.Slide, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Slide
    {
        ShapeRange Background { get; }
        MsoBackgroundStyleIndex BackgroundStyle { get; set; }
        CustomLayout CustomLayout { get; set; }
        void Delete();
        SlideRange Duplicate();
        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
        void MoveTo(int toPos);
        string Name { get; set; }
        object Parent { get; }
        void Select();
        Shapes Shapes { get; }
        int SlideID { get; }
        int SlideIndex { get; }
        Tags Tags { get; }
    }
}
