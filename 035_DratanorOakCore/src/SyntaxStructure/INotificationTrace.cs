/*
 * Produces the page-object notification this trace describes when asked.
 */
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface INotificationTrace
{
    IPageObjectNotification CreateNotification();
}
