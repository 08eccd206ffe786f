// Stand-in for Microsoft.Office.Core.ThemeFont, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface ThemeFont
    {
        string Name { get; set; }
    }
}
