using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for DataServiceTrackerStatusView.xaml
	/// </summary>
	public partial class DataServiceTrackerStatusView : UserControl
	{
		public DataServiceTrackerStatusView()
		{
			// The layout and bindings live in the XAML; the DataContext is expected to be supplied
			// by the parent view.
			InitializeComponent();
		}
	}
}
