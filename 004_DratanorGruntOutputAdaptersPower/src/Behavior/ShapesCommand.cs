using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// A command on the shapes selected in one document window.
    /// </summary>
    public abstract class ShapesCommand
    {
        protected ShapesCommand(IDocumentWindow documentWindow)
        {
            DocumentWindow = documentWindow;
        }

        public IDocumentWindow DocumentWindow { get; }
    }
}
