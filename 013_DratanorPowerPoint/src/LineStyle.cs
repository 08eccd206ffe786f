namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The line style of a chart border, as the host numbers them.
    /// </summary>
    public enum LineStyle
    {
    }
}
