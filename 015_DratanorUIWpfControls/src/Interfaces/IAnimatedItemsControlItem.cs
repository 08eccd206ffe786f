/*
 * An item with a settable index, maximize and minimize commands, a minimized width, and
 * Expand/Minimize operations.
 */
using System.Windows.Input;

namespace Dratanor.UI.WpfControls.Interfaces {
  public interface IAnimatedItemsControlItem {
    int        Index           { get; set; }
    ICommand   MaximizeCommand { get; set; }
    ICommand   MinimizeCommand { get; set; }
    double     MinimizeWidth   { get; }

    void Expand();
    void Minimize();
  }
}
