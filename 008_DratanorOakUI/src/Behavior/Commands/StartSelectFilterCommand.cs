/*
 * Holds what a filter-selection command needs: a modifier, a page object key and the UI manager.
 * They are set once in the constructor and then exposed read-only.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    public abstract class StartSelectFiltercommand
    { 
        public StartSelectFiltercommand(IModifier modifier, PageObjectKey pageObjectKey, IUIManager uiManager)
        {
            Modifier = modifier;
            PageObjectKey = pageObjectKey;
            // Only the UI manager is null-checked; the modifier and key are stored as passed.
            UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
        }
        public IModifier Modifier { get; }

        public PageObjectKey PageObjectKey { get; }

        public IUIManager UiManager { get; }
    }
}
