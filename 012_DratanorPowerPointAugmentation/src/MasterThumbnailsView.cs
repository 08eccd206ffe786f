/*
 * Master thumbnails view; all pane handling comes from the View base, and no members are added.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class MasterThumbnailsView : View, IMasterThumbnailsView
    {
        public MasterThumbnailsView(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane)
            : base(panes, activePane)
        {
        }
    }
}
