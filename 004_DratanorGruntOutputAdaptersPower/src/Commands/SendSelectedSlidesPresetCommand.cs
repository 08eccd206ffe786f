namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Mails the selected slides as a presentation.
    /// </summary>
    public sealed class SendSelectedSlidesPresetCommand
    {
    }
}
