namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Sets the bounds of native shapes; the window's command container enables it as SetBoundsCommand.
    /// </summary>
    public sealed class SetShapeBoundsCommand
    {
    }
}
