/*
 * Pane wrapper that reports ViewSlide. IsSamePane matches any SlidePane by type, so
 * View.HasSamePanes treats separately parsed panes alike.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class SlidePane : ActivatablePane, ISlidePane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewSlide;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is SlidePane ;
    }
}
