/*
 * Handles one page object control. It builds the control's UIElement from a render result,
 * supplies context menu items, and creates selection handlers for a given source and modifier key.
 * It also receives deselection, key down, key up, text input and mouse hover with the control's
 * selection state. The key and text methods return a bool. The handler is disposable.
 */
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Dratanor.Input;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IPageObjectControlHandler : IDisposable
    {
        bool SupportDirectSelection { get; }

        IEnumerable<IContextMenuItem> GetContextMenuItems();
        UIElement Build(RenderResult renderResult);
        ISelectionHandler CreateSelectionHandler(PageObjectControl pageObjectControl, DependencyObject source, ModifierKey key);
        void HandleDeselection();
        bool HandleKeyDown(ModifierKey modifierKey, Key key, bool isRepeat);

        bool HandleKeyUp(ModifierKey modifierKey, Key key);
        bool HandleTextInput(object originalSource, ModifierKey modifierKey, string keyChar);
        void OnMouseHover(PageObjectControl pageObjectControl, MouseEventArgs e, PageObjectControl.PageObjectSelectionState state);
    }
}
