namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Turns multi-selection of native shapes on or off (a ribbon toggle button bakes it).
    /// </summary>
    public sealed class ToggleMultiSelectionEnabledForNativeShapesCommand
    {
    }
}
