/*
 * Notes master view; it only passes its panes and active pane on to the View base.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class NotesMasterView : View, INotesMasterView
    {
        public NotesMasterView(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane)
            : base(panes, activePane)
        {
        }
    }
}
