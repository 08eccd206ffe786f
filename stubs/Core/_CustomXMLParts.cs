// Stand-in for Microsoft.Office.Core._CustomXMLParts, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface _CustomXMLParts
    {
        CustomXMLPart Add(string XML = "", object SchemaCollection = null);
    }
}
