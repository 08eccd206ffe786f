/*
 * WPF user control code-behind; its constructor only invokes InitializeComponent on the XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  public partial class EmptyDataServiceView : UserControl
  {
    #region Constructors

    public EmptyDataServiceView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
