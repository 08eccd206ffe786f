/*
 * Accepts notification view models to add to a panel.
 */
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public interface INotificationPanel
    {
        void Add(NotificationVM notification);
    }
}
