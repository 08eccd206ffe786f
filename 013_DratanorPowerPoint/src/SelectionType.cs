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
        ppSelectionNone = 0,

        /// <summary>
        /// Slides are selected.
        /// </summary>
        ppSelectionSlides,

        /// <summary>
        /// Shapes are selected.
        /// </summary>
        ppSelectionShapes,

        /// <summary>
        /// Text is selected.
        /// </summary>
        ppSelectionText,
    }
}
