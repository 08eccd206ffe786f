using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueColorView.xaml
  /// </summary>
  public partial class CalculatedValueColorView : UserControl
  {
    public CalculatedValueColorView()
    {
      // Builds the visual tree from XAML; it must run before named elements are used.
      this.InitializeComponent();
    }
  }
}
