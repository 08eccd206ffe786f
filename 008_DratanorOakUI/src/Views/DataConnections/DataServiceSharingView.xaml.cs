/*
 * Backs a WPF user control; the constructor's only step is InitializeComponent, which creates the
 * elements described in its XAML file.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for DataServiceSharingView.xaml
  /// </summary>
  public partial class DataServiceSharingView : UserControl
  {
    #region Constructors

    public DataServiceSharingView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
