namespace Dratanor.Office
{
    /// <summary>
    /// The soft edge effect of a shape.
    /// </summary>
    public interface ISoftEdgeFormat
    {
        float Radius { get; set; }

        SoftEdgeType Type { get; set; }
    }
}
