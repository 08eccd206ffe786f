/*
 * View returned for ViewTitleMaster windows. It adds nothing to View's pane list and active pane
 * handling.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class TitleMasterView : View, ITitleMasterView
    {
        #region Constructors

        public TitleMasterView(ImmutableArray<IPaneInternal> panes, IPaneInternal activePane)
        : base(panes, activePane)
        {
        }

        #endregion Constructors
    }

}
