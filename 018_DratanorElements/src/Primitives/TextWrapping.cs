namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies how text should wrap within a block
    /// </summary>
    public enum TextWrapping
    {
        /// <summary>
        /// Lines are not broke at all and the text may overflow the container
        /// </summary>
        NoWrap,

        /// <summary>
        /// Text wraps inside the container
        /// </summary>
        Wrap,

        /// <summary>
        /// Text is allowed to be broken into lines individually even if
        /// a line is larger than the width of the text area
        /// </summary>
        WrapWithOverflow
    }
}
