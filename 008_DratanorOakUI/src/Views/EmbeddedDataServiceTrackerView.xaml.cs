using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for EmbeddedDataServiceTrackerView.xaml
	/// </summary>
	public partial class EmbeddedDataServiceTrackerView : UserControl
	{
		public EmbeddedDataServiceTrackerView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
