/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{

	public partial class CalculatedValueStyleContainerPreviewView : UserControl
	{
		public CalculatedValueStyleContainerPreviewView()
		{
			InitializeComponent();
		}
	}
}
