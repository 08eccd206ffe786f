/*
 * Code-behind for a WPF user control whose constructor just calls InitializeComponent to load its
 * paired XAML layout.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueColorPreviewView.xaml
  /// </summary>
  public partial class CalculatedValueColorPreviewView : UserControl
  {
    public CalculatedValueColorPreviewView()
    {
      this.InitializeComponent();
    }
  }
}
