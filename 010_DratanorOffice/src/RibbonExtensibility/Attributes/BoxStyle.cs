namespace Dratanor.Office.Extensibility.Attributes
{
    /// <summary>
    /// Ribbon Control Property boxStyle Type
    /// http://msdn.microsoft.com/en-us/library/office/ee691824.aspx
    /// </summary>
    public enum BoxStyle
    {
        /// <summary>
        /// Layout direction for boxStyle.
        /// </summary>
        Vertical,
        Horizontal,
        // The names the ribbon structure gives them.
        StartVertical = Vertical, StackGroupBoxes = Vertical, HorizontalStack = Horizontal
    }
}
