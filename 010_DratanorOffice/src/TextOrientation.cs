namespace Dratanor.Office
{
    /// <summary>
    /// The orientation of text in a frame, numbered as the host numbers them.
    /// </summary>
    public enum TextOrientation
    {
        Horizontal = 1
    }
}
