/*
 * Opens a workbook-not-open notification for a given file path.
 */
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.UI.Notifications
{
    public interface INotificationOpenService
    {
        void OpenWorkbookNotOpenNotification(IFilePath filePath);
    }
}
