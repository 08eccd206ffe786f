/*
 * Outline variant of the normal view: it keeps its panes in the View base and sends GotoSlide
 * calls to the FeatureGotoSlide it was given.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class OutlineNormalView : View, IOutlineNormalView
    {
        private readonly FeatureGotoSlide _featureGotoSlide;

        public OutlineNormalView(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane,
            FeatureGotoSlide featureGotoSlide)
            : base(panes, activePane)
        {
            // A null feature fails here, at construction, rather than on the first GotoSlide call.
            _featureGotoSlide = featureGotoSlide ?? throw new ArgumentNullException(nameof(featureGotoSlide));
        }

        #region IOutlineNormalView Implementation

        public void GotoSlide(int index)
        {
            _featureGotoSlide.GotoSlide(index);
        }

        #endregion IOutlineNormalView Implementation
    }
}
