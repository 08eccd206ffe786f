/*
 * View that GetViewInternal returns, after logging, for any window view type it does not
 * recognize.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class UndefinedView : View
    {
        #region Constructors

        public UndefinedView( ImmutableArray<IPaneInternal> panes, IPaneInternal activePane )
        : base( panes, activePane )
        {
        }

        #endregion Constructors
    }
}
