// Stand-in for Microsoft.Office.Core.TabStop2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface TabStop2
    {
        float Position { get; set; }
    }
}
