/*
 * Code-behind for a UserControl whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
	using Dratanor.Oak.UI.Interfaces;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for BarCategoryTotalLabelToggleView.xaml.
	/// </summary>
	public partial class BarCategoryTotalLabelToggleView : UserControl
	{
		public BarCategoryTotalLabelToggleView()
		{
			InitializeComponent();
		}
	}
}
