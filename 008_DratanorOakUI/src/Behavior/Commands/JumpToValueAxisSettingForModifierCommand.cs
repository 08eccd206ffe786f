/*
 * Holds the modifier, page object key, UI manager and floating editor position context for jumping
 * to a modifier's value axis setting. It only carries this data and performs no action of its own.
 */
using System;
using System.Windows;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    public sealed class JumpToValueAxisSettingForModifierCommand
    {
        public JumpToValueAxisSettingForModifierCommand(
            IModifier modifier,
            PageObjectKey pageObjectKey,
            IUIManager uiManager,
            FloatingEditorPositionContext floatingEditorPositionContext)
        {
            // Every argument except pageObjectKey is null-checked here, so these three reference
            // properties are never null after construction.
            UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            PageObjectKey = pageObjectKey;
            Modifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
            FloatingEditorPositionContext = floatingEditorPositionContext ?? throw new ArgumentNullException(nameof(floatingEditorPositionContext));
        }

        public FloatingEditorPositionContext FloatingEditorPositionContext { get; }

        public IModifier Modifier { get; }

        public PageObjectKey PageObjectKey { get; }

        public IUIManager UiManager { get; }
    }
}
