/*
 * WPF user control whose constructor only calls InitializeComponent to load its XAML layout.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.DataConnections
{
  public partial class DataServiceEmbedView : UserControl
  {
    #region Constructors

    public DataServiceEmbedView()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
