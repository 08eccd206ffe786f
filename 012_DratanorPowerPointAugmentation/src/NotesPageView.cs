/*
 * Notes page view that adds nothing to the View base, which stores the panes and active pane.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class NotesPageView : View, INotesPageView
    {
        public NotesPageView(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane)
            : base(panes, activePane)
        {
        }
    }
}
