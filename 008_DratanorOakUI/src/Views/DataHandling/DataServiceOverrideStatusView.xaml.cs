using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views.DataHandling
{
	/// <summary>
	/// Interaction logic for DataServiceOverrideStatusView.xaml
	/// </summary>
	public partial class DataServiceOverrideStatusView : UserControl
	{
		public DataServiceOverrideStatusView()
		{
			// The markup holds the layout; the code-behind only loads it.
			InitializeComponent();
		}
	}
}
