// Stand-in for Microsoft.Office.Core.CustomXMLParts, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface CustomXMLParts : _CustomXMLParts
    {
        int Count { get; }
        CustomXMLPart SelectByID(string Id);
        CustomXMLParts SelectByNamespace(string NamespaceURI);
        CustomXMLPart this[object Index] { get; }
    }
}
