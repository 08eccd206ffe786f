/*
 * Four reveal modes; None is the zero value and the default.
 */
namespace Dratanor.UI.WpfControls {
  public enum VerticalRevealMode {
    None,
    FromTopToBottom,
    FromBottomToTop,
    FromCenterToEdge,
  }
}
