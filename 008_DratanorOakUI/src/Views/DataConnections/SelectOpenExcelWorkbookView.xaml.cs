/*
 * Provides the code side of a WPF user control, with a constructor whose single step is
 * InitializeComponent loading the matching XAML markup.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for SelectOpenExcelWorkbookView.xaml
  /// </summary>
  public partial class SelectOpenExcelWorkbookView : UserControl
  {
    #region Constructors

    public SelectOpenExcelWorkbookView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
