/*
 * Code-behind for a WPF user control; the single constructor calls InitializeComponent so the
 * elements declared in its XAML are built.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for DataConnectionGroupView.xaml
  /// </summary>
  public partial class DataConnectionGroupView : UserControl
  {
    #region Constructors

    public DataConnectionGroupView()
    {
      this.InitializeComponent();
    }

    #endregion Constructors
  }
}
