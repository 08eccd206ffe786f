// Stand-in for Microsoft.Office.Core.TabStops2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface TabStops2
    {
        int Count { get; }
        TabStop2 Item(object Index);
    }
}
