namespace Dratanor.PowerPoint
{
    /// <summary>
    /// How a text frame sizes itself to its text, numbered as the host numbers them.
    /// </summary>
    public enum AutoSize
    {
        AutoSizeNone = 0,
        ManualSize = AutoSizeNone,
        /// <summary>The shape resizes to fit its text (the host's ShapeToFitText).</summary>
        WidthFollowsText = 1,
        ShapeToFitText = WidthFollowsText
    }
}
