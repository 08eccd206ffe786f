using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Interaction logic for PageObjectDataView.xaml
	/// </summary>
	public partial class PageObjectDataView : UserControl
	{
		public PageObjectDataView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
