/*
 * Command contract exposing only the document window holding the native selection.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public interface INativeSelectionProviderCommand
    {
        IDocumentWindow DocumentWindow { get; }
    }
}
