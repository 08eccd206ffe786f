// Stand-in for Microsoft.Office.Interop.PowerPoint.CustomerData, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface CustomerData
    {
        CustomXMLPart Add();
        int Count { get; }
        void Delete(string Id);
        CustomXMLPart _Index(int Index);
        CustomXMLPart this[string Id] { get; }
    }
}
