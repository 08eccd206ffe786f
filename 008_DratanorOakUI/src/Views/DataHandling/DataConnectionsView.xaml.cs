using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views.DataHandling
{
	/// <summary>
	/// Interaction logic for DataConnectionsView.xaml
	/// </summary>
	public partial class DataConnectionsView : UserControl
	{
		public DataConnectionsView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
