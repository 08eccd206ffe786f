/*
 * Code-behind for a WPF user control whose sole logic is the constructor calling
 * InitializeComponent to load the matching XAML markup.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.CalculatedValue
{
  /// <summary>
  /// Interaction logic for CalculatedValueCriteriaPropertyEditView.xaml
  /// </summary>
  public partial class CalculatedValueCriteriaPropertyEditView : UserControl
  {
    public CalculatedValueCriteriaPropertyEditView()
    {
      this.InitializeComponent();
    }
  }
}
