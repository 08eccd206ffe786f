/*
 * Pane wrapper that reports ViewMasterThumbnails. IsSamePane is a type test, so every
 * MasterThumbnailsPane instance counts as the same pane.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class MasterThumbnailsPane : ActivatablePane, IMasterThumbnailsPane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewMasterThumbnails;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is MasterThumbnailsPane;
    }
}
