using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for EmptyDataServiceTrackerView.xaml
	/// </summary>
	public partial class EmptyDataServiceTrackerView : UserControl
	{
		public EmptyDataServiceTrackerView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
