namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Mails the whole presentation as it is.
    /// </summary>
    public sealed class SendAsPresentationPresetCommand
    {
    }
}
