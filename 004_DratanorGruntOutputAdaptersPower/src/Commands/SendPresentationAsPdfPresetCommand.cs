namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Mails the whole presentation as a PDF.
    /// </summary>
    public sealed class SendPresentationAsPdfPresetCommand
    {
    }
}
