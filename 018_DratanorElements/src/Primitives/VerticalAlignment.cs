namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies which region a value is oriented within vertically
    /// </summary>
    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }
}
