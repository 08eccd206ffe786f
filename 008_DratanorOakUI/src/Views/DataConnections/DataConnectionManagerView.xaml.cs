/*
 * WPF user control code-behind containing just a constructor that runs InitializeComponent to load
 * the paired XAML markup into the control.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for DataConnectionManagerView.xaml
  /// </summary>
  public partial class DataConnectionManagerView : UserControl
  {
    #region Constructors

    public DataConnectionManagerView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
