namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Turns the data warnings on or off (a ribbon toggle button bakes it).
    /// </summary>
    public sealed class ToggleDataWarningsCommand
    {
    }
}
