namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Swaps the positions and stacking order of the two selected objects.
    /// </summary>
    public sealed class SwapCommand
    {
    }
}
