/*
 * Pane wrapper that reports ViewHandoutMaster. IsSamePane matches any HandoutMasterPane by type,
 * so two separately parsed panes compare equal.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal sealed class HandoutMasterPane : ActivatablePane, IHandoutMasterPane
	{
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewHandoutMaster;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is HandoutMasterPane ;
    }
}
