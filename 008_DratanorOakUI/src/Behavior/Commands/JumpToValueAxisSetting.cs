/*
 * Carries a value axis key, the UI manager and a floating editor position context as a read-only
 * command payload, set once in the constructor.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    using System;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Positioning;

    public sealed class JumpToValueAxisSetting
    {
        public JumpToValueAxisSetting(ValueAxisKey valueAxisKey, IUIManager uiManager, FloatingEditorPositionContext floatingEditorPositionContext)
        {
            // The axis key is stored exactly as passed with no null check, unlike the UI manager
            // and position context below, which throw ArgumentNullException.
            ValueAxisKey = valueAxisKey;
            UiManager = uiManager ?? throw new ArgumentNullException("uiManager");
            FloatingEditorPositionContext = floatingEditorPositionContext ?? throw new ArgumentNullException("floatingEditorPositionContext");
        }

        public FloatingEditorPositionContext FloatingEditorPositionContext { get; }

        public IUIManager UiManager { get; }

        public ValueAxisKey ValueAxisKey { get; }
    }
}
