/*
 * Normal view that, besides the panes kept by the View base, forwards slide navigation to a shared
 * FeatureGotoSlide.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class NormalView : View, INormalView
    {
        private readonly FeatureGotoSlide _featureGotoSlide;

        public NormalView(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane,
            FeatureGotoSlide featureGotoSlide)
            : base(panes, activePane)
        {
            _featureGotoSlide = featureGotoSlide ?? throw new ArgumentNullException(nameof(featureGotoSlide));
        }

        #region INormalView Implementation

        public void GotoSlide(int index)
        {
            // The index stays zero-based here; FeatureGotoSlide converts it to a one-based slide
            // number.
            _featureGotoSlide.GotoSlide(index);
        }

        #endregion INormalView Implementation
    }
}
