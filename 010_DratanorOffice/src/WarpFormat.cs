namespace Dratanor.Office
{
    /// <summary>
    /// The warp of WordArt text, numbered as the host numbers them.
    /// </summary>
    public enum WarpFormat
    {
        None = 36
    }
}
