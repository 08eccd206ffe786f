/*
 * Backs a WPF user control; the constructor only runs InitializeComponent, which builds the
 * control's visual tree from its XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueConditionEditView.xaml
  /// </summary>
  public partial class CalculatedValueConditionEditView : UserControl
  {
    public CalculatedValueConditionEditView()
    {
      this.InitializeComponent();
    }
  }
}
