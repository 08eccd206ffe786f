namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Starts mailing the selected slides; enabled as SendSelectedSlidesPresetCommand.
    /// </summary>
    public sealed class StartExportSelectedSlidesPresetCommand
    {
    }
}
