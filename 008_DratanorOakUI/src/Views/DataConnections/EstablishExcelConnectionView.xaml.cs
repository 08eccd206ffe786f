/*
 * Code-behind for a WPF user control whose lone constructor runs InitializeComponent, so the
 * elements declared in the paired XAML get instantiated.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for EstablishExcelConnectionView.xaml
  /// </summary>
  public partial class EstablishExcelConnectionView : UserControl
  {
    #region Constructors

    public EstablishExcelConnectionView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
