/*
 * Handler signature taking the sender and a PreviewTemplateRoutedEventArgs instance.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Views
{
	public delegate void PreviewTemplateRoutedEventHandler( object sender, PreviewTemplateRoutedEventArgs e );
}
