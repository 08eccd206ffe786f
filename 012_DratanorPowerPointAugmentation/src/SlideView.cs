/*
 * View for ViewSlide windows. GotoSlide passes its index straight to the injected FeatureGotoSlide
 * with no range check here, so the index rules are that feature's.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
	/// <summary>
	/// Represents the slide view.
	/// </summary>
	internal sealed class SlideView : View, ISlideView, IFeatureGotoSlide
	{
        #region Fields

        readonly FeatureGotoSlide _featureGotoSlide;

        #endregion Fields

        #region Constructors

		public SlideView( 
			ImmutableArray<IPaneInternal> panes, 
			IPaneInternal activePane,
			FeatureGotoSlide featureGotoSlide )
		: base( panes, activePane )
		{
            // Null is rejected at construction, so GotoSlide can always forward.
            _featureGotoSlide = featureGotoSlide ?? throw new ArgumentNullException( nameof( featureGotoSlide ) );
		}

        #endregion Constructors

        #region Methods

        public void GotoSlide( int index )
            => _featureGotoSlide.GotoSlide( index );

		#endregion Methods
	}
}
