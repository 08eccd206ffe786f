namespace Dratanor.Office
{
    /// <summary>
    /// The pattern of a patterned fill, as the host numbers them.
    /// </summary>
    public enum PatternType
    {
    }
}
