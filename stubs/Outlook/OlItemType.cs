// Stand-in for Microsoft.Office.Interop.Outlook.OlItemType, from the Outlook interop assembly (Outlook is a host program, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
    }
}
