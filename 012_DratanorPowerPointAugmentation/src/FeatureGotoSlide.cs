/*
 * Moves a PowerPoint document window to a slide, then has the augmented window re-check its active
 * slide so both layers agree on what is shown.
 */
using Dratanor.PowerPoint;
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class FeatureGotoSlide : IFeatureGotoSlide
    {
        #region Private Data Members

        private readonly PowerPoint.IDocumentWindow _coreDocumentWindow;
        private readonly DocumentWindow _documentWindow;

        #endregion Private Data Members

        #region Constructors

        public FeatureGotoSlide(
            PowerPoint.IDocumentWindow coreDocumentWindow,
            DocumentWindow documentWindow)
        {
            _coreDocumentWindow = coreDocumentWindow ?? throw new ArgumentNullException(nameof(coreDocumentWindow));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        #endregion Constructors

        #region IFeatureGotoSlide Implementation

        public void GotoSlide(int index)
        {
            // Callers pass a zero-based index and the view takes one-based slide numbers, so index
            // 0 goes to slide 1.
            _coreDocumentWindow.View.GotoSlide(index + 1);
            // Runs only after the view has moved, so the check sees the new slide.
            _documentWindow.SynchronizeCheckActiveSlide();
        }

        #endregion IFeatureGotoSlide Implementation
    }
}
