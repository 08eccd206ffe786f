using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for RandomDataServiceTrackerView.xaml
	/// </summary>
	public partial class RandomDataServiceTrackerView : UserControl
	{
		public RandomDataServiceTrackerView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
