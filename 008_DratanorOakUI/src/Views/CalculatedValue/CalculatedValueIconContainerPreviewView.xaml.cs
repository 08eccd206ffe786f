/*
 * Supplies the code side of a WPF user control; construction only invokes InitializeComponent so
 * the paired XAML elements get created.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueIconContainerPreviewView.xaml
  /// </summary>
  public partial class CalculatedValueIconContainerPreviewView : UserControl
  {
    public CalculatedValueIconContainerPreviewView()
    {
      this.InitializeComponent();
    }
  }
}
