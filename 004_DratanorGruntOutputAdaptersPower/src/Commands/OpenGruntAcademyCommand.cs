namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Opens the academy's video training in the browser.
    /// </summary>
    public sealed class OpenGruntAcademyCommand
    {
    }
}
