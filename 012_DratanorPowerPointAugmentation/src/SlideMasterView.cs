/*
 * View returned for ViewSlideMaster windows. Unlike the slide, sorter and outline views, it takes
 * no FeatureGotoSlide and offers no GotoSlide.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Represents the master view.
    /// </summary>
    internal sealed class SlideMasterView : View, ISlideMasterView
    {
        #region Constructors

        public SlideMasterView( ImmutableArray<IPaneInternal> panes, IPaneInternal activePane )
        : base( panes, activePane )
        {
        }

        #endregion Constructors
    }
}
