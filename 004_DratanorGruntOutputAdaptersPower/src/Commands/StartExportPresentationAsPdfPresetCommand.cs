namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Saves the presentation as a PDF file (the export menu's "Presentation as PDF"); enabled as
    /// SendPresentationAsPdfPresetCommand.
    /// </summary>
    public sealed class StartExportPresentationAsPdfPresetCommand
    {
    }
}
