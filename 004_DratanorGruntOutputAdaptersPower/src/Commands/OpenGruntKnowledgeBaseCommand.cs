namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Opens the knowledge base in the browser.
    /// </summary>
    public sealed class OpenGruntKnowledgeBaseCommand
    {
    }
}
