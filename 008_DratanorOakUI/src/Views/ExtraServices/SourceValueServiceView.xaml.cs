/*
 * Code-behind for a WPF user control whose constructor just calls InitializeComponent to build the
 * elements described in the paired XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ExtraServices
{
  /// <summary>
  /// Interaction logic for SourceValueServiceView.xaml
  /// </summary>
  public partial class SourceValueServiceView : UserControl
  {
    #region Constructors

    public SourceValueServiceView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
