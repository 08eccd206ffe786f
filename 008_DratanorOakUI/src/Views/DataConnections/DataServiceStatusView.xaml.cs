/*
 * Code side of a WPF user control, consisting of a constructor that calls InitializeComponent to
 * build the content from XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for DataServiceStatusView.xaml
  /// </summary>
  public partial class DataServiceStatusView : UserControl
  {
    #region Constructors

    public DataServiceStatusView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
