/*
 * Backs a WPF user control whose only code is a constructor running InitializeComponent to load
 * the XAML-defined content.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueImageContainerView.xaml
  /// </summary>
  public partial class CalculatedValueImageContainerView : UserControl
  {
    public CalculatedValueImageContainerView()
    {
      this.InitializeComponent();
    }
  }
}
