/*
 * Pane wrapper that reports ViewThumbnails. IsSamePane matches any ThumbnailsPane by type, so
 * instance identity does not matter.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal sealed class ThumbnailsPane : ActivatablePane, IThumbnailsPane
	{
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewThumbnails;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is ThumbnailsPane;
    }
}
