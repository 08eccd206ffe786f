namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The horizontal anchoring of text in a frame, numbered as the host numbers them; Left is the host's 'no anchor'.
    /// </summary>
    public enum HorizontalAnchor
    {
        Left = 1
    }
}
