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
	/// Interaction logic for AllBarSeriesLabelsToggleView.xaml.
	/// </summary>
	public partial class AllBarSeriesLabelsToggleView : UserControl
	{
		public AllBarSeriesLabelsToggleView()
		{
			InitializeComponent();
		}
	}
}
