// Stand-in for Microsoft.Office.Core.CustomXMLPart, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface CustomXMLPart
    {
        void Delete();
        string Id { get; }
        bool LoadXML(string XML);
        string NamespaceURI { get; }
        string XML { get; }
    }
}
