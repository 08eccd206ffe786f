/*
 * Contract for commands exposing the document window and UI manager their handlers read selection
 * from.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public interface ISelectionProviderCommand
    {
        IDocumentWindow DocumentWindow { get; }
        IUIManager UiManager { get; }
    }
}
