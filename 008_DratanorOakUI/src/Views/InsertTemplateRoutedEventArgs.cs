/*
 * Handler signature taking the sender and an InsertTemplateRoutedEventArgs instance.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Views
{
	public delegate void InsertTemplateRoutedEventHandler( object sender, InsertTemplateRoutedEventArgs e );
}
