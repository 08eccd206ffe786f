/*
 * Code-behind for a WPF user control; its constructor calls InitializeComponent, which builds the
 * visual content defined in the paired XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for RandomDataServiceView.xaml
  /// </summary>
  public partial class RandomDataServiceView : UserControl
  {
    #region Constructors

    public RandomDataServiceView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
