namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Starts mailing the presentation as a PDF; enabled as SendPresentationAsPdfPresetCommand.
    /// </summary>
    public sealed class StartExportPresentationAsPdfPresetCommand
    {
    }
}
