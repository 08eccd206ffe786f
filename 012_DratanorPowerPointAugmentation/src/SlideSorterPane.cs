/*
 * Pane wrapper that reports ViewSlideSorter. IsSamePane compares by type only, so any
 * SlideSorterPane matches another.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class SlideSorterPane : ActivatablePane, ISlideSorterPane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewSlideSorter;

        #endregion Public Properties

		public override bool IsSamePane( IPaneInternal other )
			=> other is SlideSorterPane ;
    }
}
