namespace Dratanor.Office
{
    /// <summary>
    /// One font of a theme's font scheme.
    /// </summary>
    public interface IThemeFont
    {
        string Name { get; }
    }
}
