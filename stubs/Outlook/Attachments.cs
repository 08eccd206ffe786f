// Stand-in for Microsoft.Office.Interop.Outlook.Attachments, from the Outlook interop assembly (Outlook is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Outlook
{
    public interface Attachments
    {
        Attachment Add(object Source, object Type, object Position, object DisplayName);
    }
}
