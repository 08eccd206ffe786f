// Stand-in for Microsoft.Office.Interop.PowerPoint.CustomerData, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface CustomerData
    {
        Microsoft.Office.Core.CustomXMLPart Add();
        int Count { get; }
        void Delete(string Id);
        Microsoft.Office.Core.CustomXMLPart this[string Id] { get; }
        Microsoft.Office.Core.CustomXMLPart _Index(int Index);
    }
}
