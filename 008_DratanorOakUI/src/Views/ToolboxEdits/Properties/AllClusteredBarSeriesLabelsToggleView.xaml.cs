/*
 * Code-behind for a UserControl; its constructor only calls InitializeComponent to build the
 * layout defined in XAML.
 */
namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
	using Dratanor.Oak.UI.Interfaces;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for AllClusteredBarSeriesLabelsToggleView.xaml.
	/// </summary>
	public partial class AllClusteredBarSeriesLabelsToggleView : UserControl
	{
		public AllClusteredBarSeriesLabelsToggleView()
		{
			InitializeComponent();
		}
	}
}
