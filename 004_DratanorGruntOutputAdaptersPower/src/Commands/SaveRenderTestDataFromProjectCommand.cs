namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Saves the active project's render test data (a debug ribbon button bakes it).
    /// </summary>
    public sealed class SaveRenderTestDataFromProjectCommand
    {
    }
}
