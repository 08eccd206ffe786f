using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for StaticDataServiceTrackerView.xaml
	/// </summary>
	public partial class StaticDataServiceTrackerView : UserControl
	{
		public StaticDataServiceTrackerView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
