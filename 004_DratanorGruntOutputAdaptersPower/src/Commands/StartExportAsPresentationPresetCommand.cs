namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Starts mailing the whole presentation as it is; the window's command container enables it as it enables SendAsPresentationPresetCommand.
    /// </summary>
    public sealed class StartExportAsPresentationPresetCommand
    {
    }
}
