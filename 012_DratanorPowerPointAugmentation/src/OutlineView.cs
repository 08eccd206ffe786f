/*
 * View for the outline view type that also exposes GotoSlide by forwarding to the FeatureGotoSlide
 * given at construction. Pane list and active pane handling come from View.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
	internal sealed class OutlineView : View, IOutlineView, IFeatureGotoSlide
	{
        #region Fields

        readonly FeatureGotoSlide _featureGotoSlide;

        #endregion Fields

        #region Constructors

		public OutlineView( 
            ImmutableArray<IPaneInternal> panes, 
            IPaneInternal activePane,
            FeatureGotoSlide featureGotoSlide
        )
		: base( panes, activePane )
		{
            // A null feature is rejected here, so GotoSlide never dereferences null.
            _featureGotoSlide = featureGotoSlide ?? throw new ArgumentNullException( nameof( featureGotoSlide ) );
		}

        #endregion Constructors

        #region Methods

        public void GotoSlide( int index )
            => _featureGotoSlide.GotoSlide( index );

		#endregion Methods
	}
}
