namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Turns the improved insertion on or off (a ribbon toggle button bakes it).
    /// </summary>
    public sealed class ToggleImprovedInsertionCommand
    {
    }
}
