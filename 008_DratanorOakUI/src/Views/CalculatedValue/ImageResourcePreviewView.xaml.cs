/*
 * WPF user control code-behind; construction just loads the markup-defined visual tree.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{

	public partial class ImageResourcePreviewView : UserControl
	{
		public ImageResourcePreviewView()
		{
			InitializeComponent();
		}
	}
}
