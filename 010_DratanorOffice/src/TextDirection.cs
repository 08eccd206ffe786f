namespace Dratanor.Office
{
    /// <summary>
    /// The direction of text in a text column, as the host numbers them.
    /// </summary>
    public enum TextDirection
    {
    }
}
