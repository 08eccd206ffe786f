/*
 * Code-behind for a user control whose content comes wholly from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Dratanor.Oak.UI.Views.DataHandling
{
	/// <summary>
	/// Interaction logic for DataConnectionView.xaml
	/// </summary>
	public partial class DataConnectionView : UserControl
	{
		public DataConnectionView()
		{
			// Builds the controls declared in XAML.
			InitializeComponent();
		}
	}
}
