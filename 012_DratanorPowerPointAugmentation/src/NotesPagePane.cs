/*
 * Pane wrapper that reports ViewNotesPage. IsSamePane matches any NotesPagePane by type, so
 * instance identity plays no part.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class NotesPagePane : ActivatablePane, INotesPane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewNotesPage;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is NotesPagePane ;
    }
}
