namespace Dratanor.Office
{
    /// <summary>
    /// The preset of a soft edge effect, as the host numbers them.
    /// </summary>
    public enum SoftEdgeType
    {
    }
}
