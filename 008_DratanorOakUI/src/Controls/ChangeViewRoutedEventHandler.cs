/*
 * Delegate type for handlers that take a sender object and ChangeViewRoutedEventArgs.
 */
using System.Windows;
using Dratanor.Oak.UI.Controls.ColorPicker;

namespace Dratanor.Oak.UI.Controls
{
    public delegate void ChangeViewRoutedEventHandler(object sender, ChangeViewRoutedEventArgs e);
}
