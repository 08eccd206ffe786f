namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Saves a copy of the whole presentation to a file (the export menu's "Presentation"); the
    /// window's command container enables it as it enables SendAsPresentationPresetCommand.
    /// </summary>
    public sealed class StartExportAsPresentationPresetCommand
    {
    }
}
