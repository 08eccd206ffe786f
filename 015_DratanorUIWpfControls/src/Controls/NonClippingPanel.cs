/*
 * A panel that measures its children without limits and places each one at its own desired size,
 * positioned only by its alignment. A child larger than the panel therefore overflows instead of
 * being cut to its slot.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.UI.WpfControls.Controls {
  /// <summary>
  /// Arranges a child using alignment instead of slicing
  /// </summary>
  public class NonClippingPanel : Panel {
    protected override Size ArrangeOverride(Size finalSize) {
      foreach (UIElement child in InternalChildren) {
        if (child is not FrameworkElement frameworkChild) {
          // Elements without alignment properties go to the top-left corner.
          child.Arrange(new Rect(0, 0, child.DesiredSize.Width, child.DesiredSize.Height));
          continue;
        }

        // Stretch matches no case and keeps 0, giving top-left placement at desired size. Example:
        // for width 100 and a child 40 wide, Center gives 30 and Right gives 60. A child 140 wide
        // that is centred gives -20.
        double finalX = 0, finalY = 0;

        // Calculate arrangement in X
        switch (frameworkChild.HorizontalAlignment) {
          case HorizontalAlignment.Left:
            finalX = 0;
            break;
          case HorizontalAlignment.Center:
            finalX = (finalSize.Width / 2) - (frameworkChild.DesiredSize.Width / 2);
            break;
          case HorizontalAlignment.Right:
            finalX = finalSize.Width - frameworkChild.DesiredSize.Width;
            break;
        }

        // Calculate arrangement in Y
        switch (frameworkChild.VerticalAlignment) {
          case VerticalAlignment.Top:
            finalY = 0;
            break;
          case VerticalAlignment.Center:
            finalY = (finalSize.Height / 2) - (frameworkChild.DesiredSize.Height / 2);
            break;
          case VerticalAlignment.Bottom:
            finalY = finalSize.Height - frameworkChild.DesiredSize.Height;
            break;
        }
        child.Arrange(new Rect(finalX, finalY, child.DesiredSize.Width, child.DesiredSize.Height));
      }
      return finalSize;
    }

    protected override Size MeasureOverride(Size availableSize) {
      var desired = new Size(double.PositiveInfinity, double.PositiveInfinity);
      foreach (UIElement child in InternalChildren) child?.Measure(desired);
      // Reports a zero desired size, whatever the children need.
      return default;
    }
  }
}
