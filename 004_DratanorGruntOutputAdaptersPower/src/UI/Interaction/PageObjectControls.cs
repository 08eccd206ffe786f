using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Input;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The rules of the page object controls that the slide interface control lays over the slide:
    /// which page objects get one and where, what a press on one selects, and which of their
    /// notifications are shown.
    /// </summary>
    public static class PageObjectControls
    {
        /// <summary>
        /// One control a page object of the active slide (as the slide interface model holds them)
        /// that the latest project result has drawn, with that drawing: the control lies over its
        /// bounds on the page and its gizmos are built from it.
        /// </summary>
        public static ImmutableArray<(PageObjectKey Key, RenderResult RenderResult)> Find(ISlideInterfaceModel slideInterfaceModel, IResultInspector resultInspector)
        {
            return slideInterfaceModel.OfType<PageObjectSlideObject>()
                .Select(x => x.Key)
                .Distinct()
                .Select(key => (Key: key, RenderResult: resultInspector.FindRenderResult(key)))
                .Where(x => x.RenderResult != null)
                .ToImmutableArray();
        }

        /// <summary>
        /// A press on a page object that is not selected selects it: with Ctrl or Shift beside the
        /// selection, else alone. A press on a selected one keeps the selection, so that a group
        /// stays selected. Empty when the selection stays.
        /// </summary>
        public static Maybe<PageSelection> SelectOnPress(PageSelectionResult lastSelectionResult, IPageObjectResult pageObjectResult, ModifierKey modifierKey)
        {
            if (pageObjectResult == null || lastSelectionResult.IsPageObjectSelected(pageObjectResult.PageObject.Key))
                return Maybe<PageSelection>.Empty;

            var selection = PageObjectSelectionFactory.Create(pageObjectResult.PageObject);
            return modifierKey.IsCtrl || modifierKey.IsShift
                ? lastSelectionResult.Selection.Select(selection)
                : PageSelection.Create(selection);
        }

        /// <summary>
        /// A notification is shown once when it appears among a page object's notifications; one
        /// that goes and comes back is shown again.
        /// </summary>
        public static IEnumerable<UINotificationOperation> Announce(ImmutableList<IPageObjectNotification> shown, ImmutableList<IPageObjectNotification> current)
        {
            return current
                .Where(x => !shown.Contains(x))
                .Select(x => new UINotificationOperation(x.FriendlyMessage(), x.IsError() ? AppNotificationType.Error : AppNotificationType.Warning,
                    FunctionalList<IAppNotificationCommand>.Empty, null));
        }
    }
}
