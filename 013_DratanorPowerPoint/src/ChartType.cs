namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The kind of a chart, as the host numbers them.
    /// </summary>
    public enum ChartType
    {
    }
}
