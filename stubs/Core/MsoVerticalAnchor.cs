// Stand-in for Microsoft.Office.Core.MsoVerticalAnchor, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the values the add-in uses.

namespace Microsoft.Office.Core
{
    public enum MsoVerticalAnchor
    {
        msoAnchorTop = 1,
        msoAnchorTopBaseline = 2,
        msoAnchorMiddle = 3,
        msoAnchorBottom = 4,
        msoAnchorBottomBaseline = 5,
    }
}
