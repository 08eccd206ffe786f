namespace Dratanor.Office
{
    /// <summary>
    /// One tab stop of a paragraph, at a position in points.
    /// </summary>
    public interface ITabStop
    {
        float Position { get; }
    }
}
