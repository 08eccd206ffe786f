// Stand-in for Microsoft.Office.Core.MsoTextUnderlineType, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the values the add-in uses.

namespace Microsoft.Office.Core
{
    public enum MsoTextUnderlineType
    {
        msoNoUnderline = 0,
        msoUnderlineSingleLine = 2,
    }
}
