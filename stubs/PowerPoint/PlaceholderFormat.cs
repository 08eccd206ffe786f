// Stand-in for Microsoft.Office.Interop.PowerPoint.PlaceholderFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface PlaceholderFormat
    {
        MsoShapeType ContainedType { get; }
        PpPlaceholderType Type { get; }
    }
}
