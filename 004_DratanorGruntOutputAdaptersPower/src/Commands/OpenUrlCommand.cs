namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Opens the given address in the browser, as a notification's action does.
    /// </summary>
    public sealed class OpenUrlCommand
    {
        public OpenUrlCommand(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
