/*
 * View for ViewSlideSorter windows that also offers GotoSlide. It forwards the index unchanged to
 * the FeatureGotoSlide given at construction.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class SlideSorterView : View, ISlideSorterView, IFeatureGotoSlide
	{
        #region Fields

        readonly FeatureGotoSlide _featureGotoSlide;

        #endregion Fields

        #region Constructors

		public SlideSorterView( 
			ImmutableArray<IPaneInternal> panes, 
			IPaneInternal activePane,
            FeatureGotoSlide featureGotoSlide)
		: base( panes, activePane )
		{
            // Rejecting a null feature here keeps GotoSlide from failing later with a null
            // reference.
            _featureGotoSlide = featureGotoSlide ?? throw new ArgumentNullException(nameof(featureGotoSlide));
		}

        #endregion Constructors

        #region Methods

        public void GotoSlide( int index )
            => _featureGotoSlide.GotoSlide( index );

		#endregion Methods
	}
}
