/*
 * WPF user control whose only code is a constructor calling InitializeComponent to load XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  public partial class PageObjectDataConnectionView : UserControl
  {
    #region Constructors

    public PageObjectDataConnectionView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
