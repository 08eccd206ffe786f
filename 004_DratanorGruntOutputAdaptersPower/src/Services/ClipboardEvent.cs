namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    /// <summary>
    /// The content of the Windows clipboard has changed.
    /// </summary>
    public sealed class ClipboardEvent
    {
    }
}
