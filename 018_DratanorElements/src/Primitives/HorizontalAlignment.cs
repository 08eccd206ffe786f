namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies which region a value is oriented within horizontally
    /// </summary>
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }
}
