namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Brings the presentation's application window to the foreground.
    /// </summary>
    public sealed class ActivateWindowCommand
    {
    }
}
