// Stand-in for Microsoft.Office.Core.TextColumn2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface TextColumn2
    {
        int Number { get; set; }
        float Spacing { get; set; }
        MsoTextDirection TextDirection { get; set; }
    }
}
