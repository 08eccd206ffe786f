// Stand-in for Microsoft.Office.Core.ThemeColorScheme, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface ThemeColorScheme
    {
        ThemeColor Colors(MsoThemeColorSchemeIndex Index);
        int Count { get; }
    }
}
