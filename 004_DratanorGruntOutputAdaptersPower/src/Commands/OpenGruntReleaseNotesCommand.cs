namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Opens the release notes in the browser.
    /// </summary>
    public sealed class OpenGruntReleaseNotesCommand
    {
    }
}
