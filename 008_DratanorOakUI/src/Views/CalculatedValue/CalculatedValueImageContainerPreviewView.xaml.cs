/*
 * Code side of a WPF user control, holding only a constructor that calls InitializeComponent to
 * build the content declared in XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueImageContainerPreviewView.xaml
  /// </summary>
  public partial class CalculatedValueImageContainerPreviewView : UserControl
  {
    public CalculatedValueImageContainerPreviewView()
    {
      this.InitializeComponent();
    }
  }
}
