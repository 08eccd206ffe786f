/*
 * Two modes, DoubleClick and SingleClick; DoubleClick is the zero default.
 */
namespace Dratanor.UI.WpfControls {
  public enum EditableTextBlockMode {
    DoubleClick,
    SingleClick,
  }
}
