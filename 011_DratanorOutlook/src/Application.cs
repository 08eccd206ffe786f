/*
 * Opens an Outlook compose window prefilled with a subject, plain body and file attachments
 * through Outlook's COM interop. Each COM object obtained along the way (the item, the attachment
 * collection, each added attachment and the application itself) goes to IfComObjectThenRelease in
 * a finally block or Dispose once it is no longer needed. ComposeAndPreview runs one whole create,
 * display and dispose cycle.
 */
using System;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Dratanor.Outlook
{
    public class Application : IDisposable
    {
        private readonly Microsoft.Office.Interop.Outlook.Application _comApp;

        /// <summary>
        /// Each call starts its own Outlook application object and releases it through Dispose once
        /// the window has been displayed.
        /// </summary>
        public static void ComposeAndPreview(string subject, string body, params FileAttachment[] fileAttachments)
        {
            using (var app = new Application())
            {
                app.DisplayMessage(subject, body, fileAttachments);
            }
        }

        public Application()
        {
            _comApp = new Microsoft.Office.Interop.Outlook.Application();
        }

        public void DisplayMessage(string subject, string body, params FileAttachment[] fileAttachments)
        {
            MailItem message = null;
            object outlookMailItem = null;
            try
            {
                outlookMailItem = _comApp.CreateItem(OlItemType.olMailItem);
                message = (MailItem) outlookMailItem;
                message.Subject = subject;
                message.Body = body;
                if (fileAttachments != null && (fileAttachments.Length > 0))
                {
                    foreach (var attachment in fileAttachments)
                    {
                        // Entries with a null, empty or blank source path are skipped without
                        // error; DisplayFilename becomes the attachment's display name.
                        if (!string.IsNullOrWhiteSpace(attachment.SourceFilepath))
                        {
                            Attachments attachments = null;
                            Attachment comattachment = null;
                            try
                            {
                                // The collection is fetched again for each file so it can be
                                // released in this same finally block, right after the Add.
                                attachments = message.Attachments;
                                comattachment = attachments.Add(attachment.SourceFilepath,
                                    1,
                                    Type.Missing,
                                    attachment.DisplayFilename);
                            }
                            finally
                            {
                                comattachment.IfComObjectThenRelease();
                                attachments.IfComObjectThenRelease();
                            }
                        }
                    }
                }

                // The Modal argument is passed as Type.Missing, so only the item's default display
                // behaviour applies.
                message.Display(Type.Missing);
            }
            finally
            {
                // The message is the created item itself; the item is released on its own only
                // when it could not be taken as a message.
                if (message.IfComObjectThenRelease() == -2)
                {
                    outlookMailItem.IfComObjectThenRelease();
                }
            }
        }

        public void Dispose()
        {
            _comApp.IfComObjectThenRelease();
        }
    }
}
