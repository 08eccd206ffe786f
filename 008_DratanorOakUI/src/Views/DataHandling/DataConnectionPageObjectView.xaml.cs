using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views.DataHandling
{
	/// <summary>
	/// Interaction logic for DataConnectionPageObjectView.xaml
	/// </summary>
	public partial class DataConnectionPageObjectView : UserControl
	{
		public DataConnectionPageObjectView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
