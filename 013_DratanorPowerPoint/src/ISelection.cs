namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Current selection in a document window. Read Type before reading ShapeRange or SlideRange,
    /// because the range that does not match the selection type cannot be used.
    /// </summary>
    public interface ISelection
    {
        /// <summary>
        /// Indicates whether the selection contains child shapes.
        /// </summary>
        bool HasChildShapeRange { get; }

        /// <summary>
        /// The parent document window of the specified selection.
        /// </summary>
        IDocumentWindow Parent { get; }

        /// <summary>
        /// The shape or range of shapes in the specified selection.
        /// </summary>
        IShapeRange ShapeRange { get; }

        /// <summary>
        /// The slide or range of slides in the specified selection.
        /// </summary>
        ISlideRange SlideRange { get; }

        /// <summary>
        /// Indicates the type of item selected.
        /// </summary>
        SelectionType Type { get; }

        /// <summary>
        /// Cancels the current selection.
        /// </summary>
        void Unselect();
    }
}
