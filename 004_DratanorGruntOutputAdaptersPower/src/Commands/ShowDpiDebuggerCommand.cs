namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Shows the DPI debugger (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowDpiDebuggerCommand
    {
    }
}
