/*
 * Code-behind for a UserControl; its constructor only builds the XAML layout through
 * InitializeComponent.
 */
namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
	using Dratanor.Oak.UI.Interfaces;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for BarTotalLabelsToggleView.xaml.
	/// </summary>
	public partial class BarTotalLabelsToggleView : UserControl
	{
		public BarTotalLabelsToggleView()
		{
			InitializeComponent();
		}
	}
}
