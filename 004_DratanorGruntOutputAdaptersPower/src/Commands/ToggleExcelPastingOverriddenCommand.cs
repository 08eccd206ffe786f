namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Turns the add-in's handling of pasted Excel data on or off (a ribbon toggle button bakes it).
    /// </summary>
    public sealed class ToggleExcelPastingOverriddenCommand
    {
    }
}
