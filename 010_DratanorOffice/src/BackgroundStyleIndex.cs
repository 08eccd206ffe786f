namespace Dratanor.Office
{
    /// <summary>
    /// A preset background style of a slide, as the host numbers them.
    /// </summary>
    public enum BackgroundStyleIndex
    {
    }
}
