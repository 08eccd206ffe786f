/*
 * Handout master view with no behavior beyond the View base, which holds its panes and active
 * pane.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class HandoutMasterView : View, IHandoutMasterView
    {
        public HandoutMasterView(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane)
            : base(panes, activePane)
        {
        }
    }
}
