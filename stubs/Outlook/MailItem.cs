// Stand-in for Microsoft.Office.Interop.Outlook.MailItem, from the Outlook interop assembly (Outlook is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Outlook
{
    public interface MailItem
    {
        Attachments Attachments { get; }
        string Body { get; set; }
        void Display(object Modal);
        string Subject { get; set; }
    }
}
