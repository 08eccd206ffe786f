/*
 * A canvas that places children by canvas offsets and, when RenderSpace is set, by coordinates in
 * a virtual plane scaled to the arranged size. For each child, ArrangeOverride first takes the
 * Left/Right and Top/Bottom offsets. Then the VirtualX/Y/Width/Height attached values override
 * position and size per axis, and finally the rect is shifted by the child's anchor point. The
 * attached values default to NaN, which means unset.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Elements.Primitives;
using AnchorPoint = Dratanor.Elements.Panels.AnchoredCanvas.AnchorPoint;

namespace Dratanor.UI.WpfControls.Controls {
  /// <summary>
  /// Позволяет компоновать элементы по их координатам внутри виртуальной системы координат RenderSpace.
  /// </summary>
  public class VirtualCanvas : AnchoredCanvas {
    public static readonly DependencyProperty RenderSpaceProperty =
        DependencyProperty.Register("RenderSpace", typeof(CartesianPlane), typeof(VirtualCanvas));
    /// <summary>
    /// NaN keeps the child's desired height or width. A set value is in virtual units and is scaled
    /// like the coordinates.
    /// </summary>
    public static readonly DependencyProperty VirtualHeightProperty =
        DependencyProperty.RegisterAttached("VirtualHeight", typeof(double), typeof(VirtualCanvas), new PropertyMetadata(double.NaN));
    public static readonly DependencyProperty VirtualWidthProperty =
        DependencyProperty.RegisterAttached("VirtualWidth", typeof(double), typeof(VirtualCanvas), new PropertyMetadata(double.NaN));

    //Расположение и размер элемента в виртуальной системе координат.
    public static readonly DependencyProperty VirtualXProperty =
        DependencyProperty.RegisterAttached("VirtualX", typeof(double), typeof(VirtualCanvas), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsParentArrange));
    public static readonly DependencyProperty VirtualYProperty =
        DependencyProperty.RegisterAttached("VirtualY", typeof(double), typeof(VirtualCanvas), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsParentArrange));

    /// <summary>
    /// Свойство настройки отображения происходящего.
    /// </summary>
    public CartesianPlane RenderSpace {
      get => (CartesianPlane)GetValue(RenderSpaceProperty);
      set => SetValue(RenderSpaceProperty, value);
    }

    /// <summary>
    /// Left takes precedence over Right, and Top over Bottom. Right and Bottom are measured from
    /// the far edge to the child's far edge. Example: width 200, a child 50 wide and Right 10 give
    /// x = 140. With no offset set, an axis stays 0.
    /// </summary>
    private Point CalculateCanvasPosition(Size arrangeSize, UIElement child) {
      double x = 0, y = 0;

      //Out of bounds by X
      double positionX = GetLeft(child);
      if (!double.IsNaN(positionX)) {
        x = positionX;
      } else {
        double positionY = GetRight(child);

        if (!double.IsNaN(positionY)) {
          x = arrangeSize.Width - child.DesiredSize.Width - positionY;
        }
      }

      //Out of bounds by Y
      double positionTop = GetTop(child);
      if (!double.IsNaN(positionTop)) {
        y = positionTop;
      } else {
        double positionBottom = GetBottom(child);

        if (!double.IsNaN(positionBottom)) {
          y = arrangeSize.Height - child.DesiredSize.Height - positionBottom;
        }
      }
      return new Point(x, y);
    }

    private Rect CalculateVirtualCanvasPosition(Size arrangeSize, UIElement child, Rect bounds) {
      CartesianPlane space = RenderSpace;
      // Called only when RenderSpace is non-null. The ratios are pixels per virtual unit. A ratio
      // is NaN when both operands are 0 or one of them is NaN, and that axis then keeps its canvas
      // result.
      double wRatio = arrangeSize.Width / space.XAbsoluteDistance;
      double hRatio = arrangeSize.Height / space.YAbsoluteDistance;

      if (!double.IsNaN(wRatio)) {
        //Out of bounds by X
        double xCoordinate = GetVirtualX(child);
        if (!double.IsNaN(xCoordinate)) {
          // Example: width 400, XAbsoluteDistance 200, XMin -20 and VirtualX 30 give (30 + 20) * 2
          // = 100. With MaxToMin the axis is mirrored to 400 - 100 = 300. A VirtualWidth of 25
          // becomes 50 pixels.
          bounds.X = (xCoordinate - space.XMin) * wRatio;
          if (space.XAxisDirection == CartesianPlane.AxisDirection.MaxToMin)
            bounds.X = arrangeSize.Width - bounds.X;
        }

        //Out of bounds by Width
        double widthCoordinate = GetVirtualWidth(child);
        if (!double.IsNaN(widthCoordinate)) {
          bounds.Width = widthCoordinate * wRatio;
        }
      }

      // An unusable height ratio returns here, so Y and Height keep their values while any X
      // changes already made stand.
      if (double.IsNaN(hRatio)) return bounds;

      //Out of bounds by Y
      double yCoordinate = GetVirtualY(child);
      if (!double.IsNaN(yCoordinate)) {
        bounds.Y = (yCoordinate - space.YMin) * hRatio;
        if (space.YAxisDirection == CartesianPlane.AxisDirection.MaxToMin)
          bounds.Y = arrangeSize.Height - bounds.Y;
      }

      //Out of bounds by Height
      double heightCoordinate = GetVirtualHeight(child);
      if (!double.IsNaN(heightCoordinate)) {
        bounds.Height = heightCoordinate * hRatio;
      }

      return bounds;
    }

    private Rect MoveToAnchor(Rect bounds, AnchorPoint anchorPoint) {
      // Gets the anchor's offset for a rect of this size placed at the origin, then adds it to the
      // rect's position and leaves the size unchanged.
      var displacement = MoveToAnchor(new Point(0, 0), anchorPoint, bounds.Size);
      double offsetX = displacement.X;
      double offsetY = displacement.Y;

      return new Rect(bounds.X + offsetX, bounds.Y + offsetY, bounds.Width, bounds.Height);
    }

    protected override Size ArrangeOverride(Size arrangeSize) {
      bool withRenderSpace = true;
      // Without a RenderSpace the virtual attached values are ignored, and only canvas offsets and
      // anchors apply.
      if (RenderSpace == null) {
        withRenderSpace = false;
      }
      foreach (UIElement child in InternalChildren) {
        //Calculate canvas position
        Point canvasPosition = CalculateCanvasPosition(arrangeSize, child);
        // Starts from the child's desired size. Only VirtualWidth and VirtualHeight can change it.
        var childBounds = new Rect(canvasPosition, child.DesiredSize);

        //If mode render: calculate bounds
        if (withRenderSpace)
          childBounds = CalculateVirtualCanvasPosition(arrangeSize, child, childBounds);

        childBounds = MoveToAnchor(childBounds, GetAnchorPoint(child));

        child.Arrange(childBounds);
      }
      // The canvas fills whatever size it is given.
      return arrangeSize;
    }

    /// <summary>
    /// Attached-property accessors. The getters return NaN when a value was never set.
    /// </summary>
    public static double GetVirtualHeight(UIElement element) {
      return (double)element.GetValue(VirtualHeightProperty);
    }

    public static double GetVirtualWidth(UIElement element) {
      return (double)element.GetValue(VirtualWidthProperty);
    }

    public static double GetVirtualX(UIElement element) {
      return (double)element.GetValue(VirtualXProperty);
    }

    public static double GetVirtualY(UIElement element) {
      return (double)element.GetValue(VirtualYProperty);
    }

    public static void SetVirtualHeight(UIElement element, double value) {
      element.SetValue(VirtualHeightProperty, value);
    }

    public static void SetVirtualWidth(UIElement element, double value) {
      element.SetValue(VirtualWidthProperty, value);
    }

    public static void SetVirtualX(UIElement element, double value) {
      element.SetValue(VirtualXProperty, value);
    }

    public static void SetVirtualY(UIElement element, double value) {
      element.SetValue(VirtualYProperty, value);
    }
  }
}
