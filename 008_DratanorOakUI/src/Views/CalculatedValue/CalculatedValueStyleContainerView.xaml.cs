/*
 * Code-behind for a WPF user control whose sole logic builds its XAML-declared content.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
	public partial class CalculatedValueStyleContainerView : UserControl
	{
		public CalculatedValueStyleContainerView()
		{
			InitializeComponent();
		}

	}
}
