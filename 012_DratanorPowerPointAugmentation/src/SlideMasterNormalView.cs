/*
 * View returned for ViewNormal windows whose pane count is not three. It adds nothing beyond
 * View's pane handling.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class SlideMasterNormalView : View, ISlideMasterNormalView
	{
        #region Constructors

        public SlideMasterNormalView( ImmutableArray<IPaneInternal> panes, IPaneInternal activePane )
		: base( panes, activePane )
		{
		}

        #endregion Constructors
    }
}
