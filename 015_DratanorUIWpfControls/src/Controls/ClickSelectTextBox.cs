using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dratanor.UI.WpfControls.Controls
{
    /// <summary>
    /// A text box whose whole text is selected when it takes the focus, by a click or by the
    /// keyboard, so a typed value replaces the old one. A click into a focused box places the
    /// caret as usual.
    /// </summary>
    public class ClickSelectTextBox : TextBox
    {
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The first click only focuses the box; letting it through would place the caret and
            // drop the selection made on focus.
            if (!IsKeyboardFocusWithin)
            {
                Focus();
                e.Handled = true;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }
    }
}
