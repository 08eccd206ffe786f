// Stand-in for Microsoft.Office.Core.SoftEdgeFormat, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface SoftEdgeFormat
    {
        float Radius { get; set; }
        MsoSoftEdgeType Type { get; set; }
    }
}
