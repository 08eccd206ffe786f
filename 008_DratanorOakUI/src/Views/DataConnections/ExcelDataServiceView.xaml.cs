/*
 * Backs a WPF user control; the constructor just calls InitializeComponent for its XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  public partial class ExcelDataServiceView : UserControl
  {
    #region Constructors

    public ExcelDataServiceView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
