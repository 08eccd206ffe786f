namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Specifies the type of item selected.
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// No items are selected.
        /// </summary>
        SelectionNone = 0,

        /// <summary>
        /// Slides are selected.
        /// </summary>
        SelectionSlides,

        /// <summary>
        /// Shapes are selected.
        /// </summary>
        SelectionShapes,

        /// <summary>
        /// Text is selected.
        /// </summary>
        SelectionText,
    }
}
