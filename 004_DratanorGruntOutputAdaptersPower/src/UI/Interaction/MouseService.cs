namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The window's mouse service: the overlay and its slide interface take one, and no file calls a
    /// member of it (the interface has none).
    /// </summary>
    public sealed class MouseService : IMouseService
    {
    }
}
