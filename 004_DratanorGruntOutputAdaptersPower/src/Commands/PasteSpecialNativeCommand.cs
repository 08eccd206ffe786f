namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Opens PowerPoint's own paste special dialog.
    /// </summary>
    public sealed class PasteSpecialNativeCommand
    {
    }
}
