/*
 * Code-behind for a WPF user control; construction just runs InitializeComponent on the paired
 * XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  public partial class DataServiceOverrideStatusView : UserControl
  {
    #region Constructors

    public DataServiceOverrideStatusView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
