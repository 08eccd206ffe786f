/*
 * Placeholder pane reporting ViewUndefined, which View uses whenever a pane cannot be resolved or
 * no active pane is found. The private constructor means Instance, created once in the static
 * constructor, is the only object made here, so every UndefinedPane reference is that one.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal class UndefinedPane : IPaneInternal
    {
        #region Private Constructors

        UndefinedPane() { }

        #endregion Private Constructors

        #region Internal Properties

        internal static UndefinedPane Instance { get; }

        #endregion Internal Properties

        #region Public Properties

        /// <summary>
        /// Gets the pane view type.
        /// </summary>
        public ViewType ViewType
            => ViewType.ViewUndefined;

        public bool IsSamePane( IPaneInternal other ) => other is UndefinedPane;

        #endregion Public Properties

        #region Static Constructors

        static UndefinedPane() => Instance = new UndefinedPane();

        #endregion Static Constructors
    }
}
