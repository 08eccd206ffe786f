/*
 * WPF user control code-behind; its constructor calls InitializeComponent, which loads the
 * elements declared in the paired XAML file.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueIconContainerView.xaml
  /// </summary>
  public partial class CalculatedValueIconContainerView : UserControl
  {
    public CalculatedValueIconContainerView()
    {
      this.InitializeComponent();
    }
  }
}
