/*
 * An enumeration with two values; Forward is the zero default.
 */
namespace Dratanor.UI.WpfControls {
  public enum Direction {
    Forward,
    Backward,
  }
}
