using System.Windows;
using System.Windows.Controls;
using AnchorPoint = Dratanor.Elements.Panels.AnchoredCanvas.AnchorPoint;

namespace Dratanor.UI.WpfControls.Controls {
  /// <summary>
  /// WPF canvas whose children can be shifted by their own size through an anchor point, so an
  /// edge offset can name the child's centre or far corner instead of its near corner (the WPF
  /// form of the element canvas Dratanor.Elements.Panels.AnchoredCanvas).
  /// </summary>
  public class AnchoredCanvas : Canvas {
    public static readonly DependencyProperty AnchorPointProperty =
        DependencyProperty.RegisterAttached("AnchorPoint", typeof(AnchorPoint), typeof(AnchoredCanvas),
            new FrameworkPropertyMetadata(default(AnchorPoint), FrameworkPropertyMetadataOptions.AffectsParentArrange));

    public static AnchorPoint GetAnchorPoint(UIElement element) => (AnchorPoint)element.GetValue(AnchorPointProperty);


    protected override Size ArrangeOverride(Size arrangeSize) {
      foreach (UIElement child in InternalChildren) {
        double x = GetLeft(child), y = GetTop(child);
        if (double.IsNaN(x)) x = double.IsNaN(GetRight(child)) ? 0 : arrangeSize.Width - child.DesiredSize.Width - GetRight(child);
        if (double.IsNaN(y)) y = double.IsNaN(GetBottom(child)) ? 0 : arrangeSize.Height - child.DesiredSize.Height - GetBottom(child);
        child.Arrange(new Rect(MoveToAnchor(new Point(x, y), GetAnchorPoint(child), child.DesiredSize), child.DesiredSize));
      }
      return arrangeSize;
    }

    /// <summary>
    /// Shifts a position so the chosen anchor of a child of the given size lands on it: Center
    /// moves by half the size, Max by the whole size.
    /// </summary>
    protected Point MoveToAnchor(Point position, AnchorPoint anchorPoint, Size desiredSize) {
      return new Point(position.X + Offset(desiredSize.Width, anchorPoint.PositionX),
                       position.Y + Offset(desiredSize.Height, anchorPoint.PositionY));
    }

    private static double Offset(double size, AnchorPoint.AnchorPosition position) => position switch {
      AnchorPoint.AnchorPosition.Center => -size / 2,
      AnchorPoint.AnchorPosition.Max => -size,
      _ => 0d
    };
  }
}
