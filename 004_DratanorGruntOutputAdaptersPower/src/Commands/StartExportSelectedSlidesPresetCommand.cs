namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Saves the selected slides to a file (the export menu's "Selected slides"); enabled as
    /// SendSelectedSlidesPresetCommand.
    /// </summary>
    public sealed class StartExportSelectedSlidesPresetCommand
    {
    }
}
