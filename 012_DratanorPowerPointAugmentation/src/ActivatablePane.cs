/*
 * Abstract base for the concrete pane wrappers: each subclass fixes one ViewType and defines
 * IsSamePane. View.HasSamePanes uses IsSamePane to compare two pane layouts position by position.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal abstract class ActivatablePane : IPaneInternal
    {
        #region Protected Constructors

        protected ActivatablePane()
        {
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Gets the current pane view type.
        /// </summary>
        public abstract ViewType ViewType
        {
            get;
        }

        #endregion Public Properties

        public abstract bool IsSamePane( IPaneInternal other );
    }
}
