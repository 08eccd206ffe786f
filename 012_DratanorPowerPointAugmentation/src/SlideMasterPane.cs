/*
 * Pane wrapper that reports ViewSlideMaster. As with the other pane wrappers, whether it matches
 * another pane is decided by runtime type alone.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class SlideMasterPane : ActivatablePane, ISlideMasterPane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewSlideMaster;

        #endregion Public Properties

        /// <summary>
        /// Matches any SlideMasterPane, never a HandoutMasterPane.
        /// </summary>
        public override bool IsSamePane( IPaneInternal other )
            => other is SlideMasterPane ;
    }
}
