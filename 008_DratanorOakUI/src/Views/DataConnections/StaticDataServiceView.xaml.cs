/*
 * WPF user control code-behind; the constructor only runs InitializeComponent so the content
 * declared in its XAML file is created.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  /// <summary>
  /// Interaction logic for StaticDataServiceView.xaml
  /// </summary>
  public partial class StaticDataServiceView : UserControl
  {
    #region Constructors

    public StaticDataServiceView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
