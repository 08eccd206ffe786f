/*
 * Delegate type for handlers that take a sender object and ApplyColorRoutedEventArgs.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Controls
{
    public delegate void ApplyColorRoutedEventHandler(object sender, ApplyColorRoutedEventArgs e);
}
