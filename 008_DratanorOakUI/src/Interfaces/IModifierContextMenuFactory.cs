using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IModifierContextMenuFactory
    {
        /// <summary>
        /// Builds the context menu service for modifiers from the UI manager and the document
        /// utility hub.
        /// </summary>
        IContextMenuService GenerateContextMenuService(IUIManager uiManager, DocumentUtilityHub documentUtilities);
    }
}
