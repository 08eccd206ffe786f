/*
 * Pane wrapper that reports ViewOutline. Its presence among three normal-view panes makes View
 * choose OutlineNormalView rather than NormalView.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class OutlinePane : ActivatablePane, IOutlinePane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewOutline;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is OutlinePane ;
    }
}
