/*
 * Handler signature taking the sender and plain RoutedEventArgs, with no extra event data.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Views
{
	public delegate void CancelPreviewTemplateRoutedEventHandler( object sender, RoutedEventArgs e );
}
