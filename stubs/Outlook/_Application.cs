// Stand-in for Microsoft.Office.Interop.Outlook._Application, from the Outlook interop assembly (Outlook is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Outlook
{
    public interface _Application
    {
        object CreateItem(OlItemType ItemType);
    }
}
