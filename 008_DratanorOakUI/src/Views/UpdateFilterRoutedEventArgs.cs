/*
 * Handler signature taking the sender and an UpdateFilterRoutedEventArgs instance.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Views
{
	public delegate void UpdateFilterRoutedEventHandler( object sender, UpdateFilterRoutedEventArgs e );
}
