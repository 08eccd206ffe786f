/*
 * Picks a view model for the first page object notification this control knows how to display and
 * exposes it for the XAML to show. The constructor sends each notification through
 * CreateNotificationVM, which chooses a view model by the notification's runtime type and returns
 * null for any other type. The first non-null result becomes NotificationControl, and
 * HasSpecificNotification reports whether one was found. The parameterless constructor leaves
 * NotificationControl null, so HasSpecificNotification is false.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.UI.ViewModels.Notifications;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Interaction logic for PageObjectErrorControl.xaml
    /// </summary>
    public partial class PageObjectErrorControl : UserControl
    {
        public PageObjectErrorControl(PageObjectKey pageObjectKey, ImmutableList<IPageObjectNotification> notifications, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            Cursor = Cursors.Arrow; // Text is overriding main window Cursor property after PO's are re-rendered. Forcing the Window to decide cursor instead of TextboxBase.
            // Select is lazy, so FirstOrDefault stops creating view models at the first match; an
            // empty list, or one holding only unknown notification types, leaves
            // NotificationControl null.
            NotificationControl = notifications
                .Select(x => CreateNotificationVM(pageObjectKey, x, commands, selectionPipeline, resultInspector))
                .FirstOrDefault(x => x != null); // First notification control to be rendered
            // NotificationControl is assigned before InitializeComponent, so the value already
            // exists when the XAML loads; the get-only property raises no change notification
            // later.
            InitializeComponent();
        }

        public PageObjectErrorControl()
        {
            InitializeComponent();
        }

        public bool HasSpecificNotification => NotificationControl != null;

        public IViewable NotificationControl { get; }

        private IViewable CreateNotificationVM(PageObjectKey pageObjectKey, IPageObjectNotification notification, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            switch (notification)
            {
                case NoAgendaChaptersNotification _: return new NoAgendaChaptersNotificationVM(pageObjectKey, commands);
                case NoColumnsNotification _:        return new NoColumnsNotificationVM(pageObjectKey, commands, selectionPipeline, resultInspector);
                case NoRowsNotification _:           return new NoRowsNotificationVM(pageObjectKey, commands, selectionPipeline, resultInspector);
                // A null here is skipped by the constructor's filter, so unrecognised
                // notifications never reach the UI.
                default: return null;
            }
        }
    }
}
