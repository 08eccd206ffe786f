/*
 * Pane wrapper that reports ViewNotesMaster. IsSamePane is a type test, so any two NotesMasterPane
 * instances count as the same pane.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class NotesMasterPane : ActivatablePane, INotesMasterPane
    {
        #region Public Properties

        public override ViewType ViewType
            => ViewType.ViewNotesMaster;

        #endregion Public Properties

        public override bool IsSamePane( IPaneInternal other )
            => other is NotesMasterPane ;
    }
}
