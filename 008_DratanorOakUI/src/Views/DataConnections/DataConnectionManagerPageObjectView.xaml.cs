/*
 * Provides the code side of a WPF user control, whose constructor only calls InitializeComponent
 * to instantiate the layout written in its XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for DataConnectionManagerPageObjectView.xaml
  /// </summary>
  public partial class DataConnectionManagerPageObjectView : UserControl
  {
    #region Constructors

    public DataConnectionManagerPageObjectView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
