using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for ExcelDataServiceTrackerView.xaml
	/// </summary>
	public partial class ExcelDataServiceTrackerView : UserControl
	{
		public ExcelDataServiceTrackerView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
