// Stand-in for Microsoft.Office.Core.IRibbonControl, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface IRibbonControl
    {
        object Context { get; }
        string Id { get; }
    }
}
