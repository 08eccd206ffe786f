/*
 * Handles mouse input and drawing for a gizmo on a clustered chart auxiliary that links a "from"
 * category/series pair to a "to" pair. Pressing on either endpoint's interaction point starts a
 * drag under mouse capture. Moving the mouse snaps a preview to the nearest interaction point.
 * Releasing writes the new pair back through a history command: it swaps the two ends when one is
 * dropped on the other, and otherwise replaces the dragged end. The host control forwards its
 * events together with InvalidateVisual and base-handler callbacks. The drag fields are shared
 * between the handlers and Render, which draws the preview from them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos.Auxiliaries.Services
{
  class ClusteredAuxiliaryGizmoService<T> where T : System.Windows.UIElement
  {
    /// <summary>
    /// Measured in hairline units. Hit testing uses twice this value as a Manhattan distance, and
    /// Render uses it as the circle radius.
    /// </summary>
    const double c_interactionPointRadius = 7;
    readonly IClusteredAuxiliaryGizmo _gizmo;
    readonly IClusteredAuxiliaryGizmoSource _gizmoSource;
    readonly BrushSelector _highlightBrushSelector;
    /// <summary>
    /// Stored relative to the gizmo source's bounds, not in page coordinates.
    /// </summary>
    readonly System.Windows.Rect _labelBounds;
    readonly MouseCaptureService<T> _mouseCaptureService;
    readonly ModifierAuxiliaryOwner _owner;
    readonly PageObjectKey _pageObjectKey;
    readonly IScaleService _scaleService;
    readonly IUIManager _uiManager;

    /// <summary>
    /// True while the "from" end is being dragged, false while the "to" end is.
    /// </summary>
    bool _dragOriginPoint;
    /// <summary>
    /// This key and the series key below name the interaction point the drag currently snaps to.
    /// They start as the grabbed endpoint.
    /// </summary>
    StructureDimensionKey _dragPreviewCategoryKey;
    ValueSourceItemKey _dragPreviewSeriesKey;
    bool _isDragging;

    public ClusteredAuxiliaryGizmoService(
      IClusteredAuxiliaryGizmo gizmo,
      IClusteredAuxiliaryGizmoSource gizmoSource,
      PageObjectKey pageObjectKey,
      IUIManager uiManager,
      IScaleService scaleService,
      MouseCaptureService<T> mouseCaptureService,
      BrushSelector highlightBrushSelector,
      Rectangle labelBounds)
    {
      _gizmo = gizmo ?? throw new ArgumentNullException(nameof(gizmo));
      _gizmoSource = gizmoSource ?? throw new ArgumentNullException(nameof(gizmoSource));
      _pageObjectKey = pageObjectKey;
      _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
      _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
      _mouseCaptureService = mouseCaptureService ?? throw new ArgumentNullException(nameof(mouseCaptureService));
      _highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));
      // The identifier's owner must be a ModifierAuxiliaryOwner, or this cast throws
      // InvalidCastException.
      _owner = (ModifierAuxiliaryOwner)_gizmoSource.Identifier.Owner;
      // Translates the label into gizmo-local coordinates and keeps its size. For example, a label
      // at (120, 50) inside a source at (100, 40) becomes (20, 10).
      _labelBounds = new System.Windows.Rect(labelBounds.Left - gizmoSource.Bounds.Left, labelBounds.Top - gizmoSource.Bounds.Top, labelBounds.Width, labelBounds.Height);
    }

    /// <summary>
    /// Reads the auxiliary as it stands in the pipeline's last result, not a cached copy. If the
    /// page object or the auxiliary is missing, it returns without doing anything. Otherwise the
    /// replacement built by change is wrapped in a baked history command and executed.
    /// </summary>
    void ChangeAuxiliary(Func<IClusteredModifierAuxiliary, IClusteredModifierAuxiliary> change)
    {
      var result = _uiManager.Session.Pipeline.LastResult.FindPageObjectResult(_pageObjectKey);
      if (!result.HasValue) return;
      var mf = result.Value.FindChartAuxiliary<IClusteredModifierAuxiliary>(_owner.AuxiliaryKey);
      if (!mf.HasValue) return;
      var existing = mf.Value;
      var commandRaw = new ChangeAuxiliaryHistoryCommand(change(existing));
      var command = _uiManager.StatefulCommandHandlerContainer.Bake(commandRaw);
      command.Execute();
    }

    /// <summary>
    /// Uses Manhattan distance with no cut-off, so a drag always snaps to some point. It returns
    /// null only when there are no interaction points. On ties the first point found wins, because
    /// the comparison is a strict less-than.
    /// </summary>
    InteractionPoint GetClosestInteractionPointAt(System.Windows.Point position)
    {
      var minDist = double.MaxValue;
      InteractionPoint closestPoint = null;
      foreach (var ip in _gizmoSource.InteractionPoints)
      {
        var dist = Math.Abs(position.X - ip.Position.X) + Math.Abs(position.Y - ip.Position.Y);
        if (dist < minDist)
        {
          minDist = dist;
          closestPoint = ip;
        }
      }
      return closestPoint;
    }

    InteractionPoint GetInteractionPointAt(System.Windows.Point position)
    {
      // The threshold is 2 × 7 × Hairline, so 14 when Hairline is 1. The method returns the first
      // point inside that threshold, which need not be the closest one.
      var minDist = c_interactionPointRadius * 2 * _scaleService.Hairline;
      foreach (var ip in _gizmoSource.InteractionPoints)
        if (Math.Abs(position.X - ip.Position.X) + Math.Abs(position.Y - ip.Position.Y) < minDist)
          return ip;
      return null;
    }

    internal void OnMouseLeftButtonDown(MouseButtonEventArgs e, Action InvalidateVisual, Action<MouseButtonEventArgs> BaseOnMouseLeftButtonDown)
    {
      var position = e.GetPosition((IInputElement)_gizmo);
      var ip = GetInteractionPointAt(position);
      if (ip != null)
      {
        // Only the two current endpoints can start a drag. A press on any other interaction point
        // falls through to the base handler.
        if (ip.Category == _gizmoSource.FromCategory && ip.Series == _gizmoSource.FromSeries)
        {
          _isDragging = true;
          _dragOriginPoint = true;
          _dragPreviewCategoryKey = ip.Category;
          _dragPreviewSeriesKey = ip.Series;
          // Capture keeps move and up events arriving when the pointer leaves the gizmo.
          _mouseCaptureService.EstablishCapture();
          InvalidateVisual();
          e.Handled = true;
          return;
        }
        else if (ip.Category == _gizmoSource.ToCategory && ip.Series == _gizmoSource.ToSeries)
        {
          _isDragging = true;
          _dragOriginPoint = false;
          _dragPreviewCategoryKey = ip.Category;
          _dragPreviewSeriesKey = ip.Series;
          _mouseCaptureService.EstablishCapture();
          InvalidateVisual();
          e.Handled = true;
          return;
        }
      }
      BaseOnMouseLeftButtonDown(e);
    }

    internal void OnMouseLeftButtonUp(MouseButtonEventArgs e, Action InvalidateVisual, Action<MouseButtonEventArgs> BaseOnMouseLeftButtonUp)
    {
      if (_isDragging)
      {
        if (_mouseCaptureService.IsCaptured)
        {
          _mouseCaptureService.ReleaseCapture();
        }

        // The drag ends here whether or not capture was still held.
        _isDragging = false;
        var position = e.GetPosition((IInputElement)_gizmo);
        if (_dragOriginPoint)
        {
          // Dropping the "from" end onto the current "to" point swaps both the categories and the
          // series. Create takes the key, from-category, to-category, from-series and to-series,
          // in that order.
          if (_dragPreviewCategoryKey == _gizmoSource.ToCategory && _dragPreviewSeriesKey == _gizmoSource.ToSeries)
          {
            ChangeAuxiliary(x => _gizmoSource.Create(x.Key, x.ToCategory, x.FromCategory, x.ToSeries, x.FromSeries));
          }
          else
          {
            // Otherwise the "from" end takes the preview point and the "to" end is kept. Dropping
            // back on the grabbed point rebuilds the unchanged pair, and that still runs a
            // command.
            ChangeAuxiliary(x => _gizmoSource.Create(x.Key, _dragPreviewCategoryKey, x.ToCategory, _dragPreviewSeriesKey, x.ToSeries));
          }
        }
        if (!_dragOriginPoint)
        {
          if (_dragPreviewCategoryKey == _gizmoSource.FromCategory && _dragPreviewSeriesKey == _gizmoSource.FromSeries)
          {
            ChangeAuxiliary(x => _gizmoSource.Create(x.Key, x.ToCategory, x.FromCategory, x.ToSeries, x.FromSeries));
          }
          else
          {
            // This mirrors the "from" case: the "to" end takes the preview point and the "from"
            // end is kept.
            ChangeAuxiliary(x => _gizmoSource.Create(x.Key, x.FromCategory, _dragPreviewCategoryKey, x.FromSeries, _dragPreviewSeriesKey));
          }
        }
        InvalidateVisual();

      }
      // The base handler runs after every release, including one that ended a drag.
      BaseOnMouseLeftButtonUp(e);
    }

    internal void OnMouseMove(MouseEventArgs e, Action InvalidateVisual, Action<MouseEventArgs> BaseOnMouseMove)
    {
      // Outside a drag, moves only reach the base handler.
      if (_isDragging)
      {
        var position = e.GetPosition((IInputElement)_gizmo);
        var ip = GetClosestInteractionPointAt(position);
        if (ip != null)
        {
          _dragPreviewCategoryKey = ip.Category;
          _dragPreviewSeriesKey = ip.Series;
          InvalidateVisual();
        }
      }
      BaseOnMouseMove(e);
    }

    internal void Render(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect bounds)
    {
      // Every rectangle below uses a copy of the label bounds shifted by half a hairline, for
      // example by 0.5 when Hairline is 1.
      var compensation = _scaleService.Hairline / 2;
      var epsilon = _labelBounds;
      epsilon.Offset(compensation, compensation);
      // A transparent fill, unlike a null brush, makes the whole label area respond to WPF hit
      // testing.
      drawingContext.DrawRectangle(Brushes.Transparent, null, epsilon);
      if (_gizmo.IsSelected)
      {
        var dashPen = new Pen(GizmoBrushes.LineSolidBrush, _scaleService.Hairline)
        {
          DashStyle = DashStyles.Solid
        };
        drawingContext.DrawRectangle(null, dashPen, epsilon);
        // The four corner dots have a radius of 2.5 hairlines.
        var edgeRadius = 2.5 * _scaleService.Hairline;
        drawingContext.DrawEllipse(GizmoBrushes.LineSolidBrush, null, new System.Windows.Point(epsilon.Left, epsilon.Top), edgeRadius, edgeRadius);
        drawingContext.DrawEllipse(GizmoBrushes.LineSolidBrush, null, new System.Windows.Point(epsilon.Left, epsilon.Top + epsilon.Height), edgeRadius, edgeRadius);
        drawingContext.DrawEllipse(GizmoBrushes.LineSolidBrush, null, new System.Windows.Point(epsilon.Left + epsilon.Width, epsilon.Top), edgeRadius, edgeRadius);
        drawingContext.DrawEllipse(GizmoBrushes.LineSolidBrush, null, new System.Windows.Point(epsilon.Left + epsilon.Width, epsilon.Top + epsilon.Height), edgeRadius, edgeRadius);
        var interactionPointRadius = c_interactionPointRadius * _scaleService.Hairline;
        foreach (var ip in _gizmoSource.InteractionPoints)
        {
          // During a drag, every interaction point is drawn as a candidate: the grabbed endpoint
          // with a white centre and the others with light blue. When no drag is running, only the
          // two endpoints are drawn.
          if (_isDragging)
          {
            if ((_dragOriginPoint && ip.Category == _gizmoSource.FromCategory && ip.Series == _gizmoSource.FromSeries)
              || (!_dragOriginPoint && ip.Category == _gizmoSource.ToCategory && ip.Series == _gizmoSource.ToSeries))
            {
              drawingContext.DrawEllipse(DimensionIndexGizmo.DimensionHeaderBrush, dashPen, new System.Windows.Point(ip.Position.X, ip.Position.Y), interactionPointRadius, interactionPointRadius);
              drawingContext.DrawEllipse(Brushes.White, dashPen, new System.Windows.Point(ip.Position.X, ip.Position.Y), 2, 2);
            }
            else
            {
              drawingContext.DrawEllipse(DimensionIndexGizmo.DimensionHeaderBrush, dashPen, new System.Windows.Point(ip.Position.X, ip.Position.Y), interactionPointRadius, interactionPointRadius);
              drawingContext.DrawEllipse(Brushes.LightBlue, dashPen, new System.Windows.Point(ip.Position.X, ip.Position.Y), 2, 2);
            }
          }
          else if ((ip.Category == _gizmoSource.FromCategory && ip.Series == _gizmoSource.FromSeries)
              || (ip.Category == _gizmoSource.ToCategory && ip.Series == _gizmoSource.ToSeries))
          {
            drawingContext.DrawEllipse(DimensionIndexGizmo.DimensionHeaderBrush, dashPen, new System.Windows.Point(ip.Position.X, ip.Position.Y), interactionPointRadius, interactionPointRadius);
            drawingContext.DrawEllipse(Brushes.White, dashPen, new System.Windows.Point(ip.Position.X, ip.Position.Y), 2, 2);
          }
        }
        // For the preview connector, the fixed end comes from the source's current pair and the
        // moving end comes from the preview keys. If either point cannot be found, no line is
        // drawn.
        if (_isDragging)
        {
          InteractionPoint fromInteractionPoint = null;
          InteractionPoint toInteractionPoint = null;
          foreach (var ip in _gizmoSource.InteractionPoints)
          {
            if (!_dragOriginPoint && ip.Category == _gizmoSource.FromCategory && ip.Series == _gizmoSource.FromSeries)
            {
              fromInteractionPoint = ip;
            }
            if (_dragOriginPoint && ip.Category == _gizmoSource.ToCategory && ip.Series == _gizmoSource.ToSeries)
            {
              toInteractionPoint = ip;
            }
            if (_dragOriginPoint && ip.Category == _dragPreviewCategoryKey && ip.Series == _dragPreviewSeriesKey)
            {
              fromInteractionPoint = ip;
            }
            if (!_dragOriginPoint && ip.Category == _dragPreviewCategoryKey && ip.Series == _dragPreviewSeriesKey)
            {
              toInteractionPoint = ip;
            }
          }
          if (fromInteractionPoint != null && toInteractionPoint != null)
          {
            System.Windows.Point p0, p1, p2, p3;
            // The horizontal run sits at the label's vertical middle, but at least 10 above both
            // points. For example, a label with Top 0 and Bottom 40 gives a middle of 20; with
            // points at Y 25 and 50, the run goes at min(20, 15, 40) = 15.
            if (_gizmoSource.Orientation == Dratanor.Elements.Primitives.Orientation.Vertical)
            {
              var middle = (epsilon.Top + epsilon.Bottom) / 2;
              middle = Math.Min(Math.Min(middle, fromInteractionPoint.Position.Y - 10), toInteractionPoint.Position.Y - 10);
              p0 = new System.Windows.Point(fromInteractionPoint.Position.X, fromInteractionPoint.Position.Y);
              p1 = new System.Windows.Point(fromInteractionPoint.Position.X, middle);
              p2 = new System.Windows.Point(toInteractionPoint.Position.X, middle);
              p3 = new System.Windows.Point(toInteractionPoint.Position.X, toInteractionPoint.Position.Y);
            }
            else
            {
              // The vertical run sits at the label's horizontal middle, but at least 10 right of
              // both points. For example, a label with Left 0 and Right 60 gives a middle of 30;
              // with points at X 35 and 10, the run goes at max(30, 45, 20) = 45.
              var middle = (epsilon.Left + epsilon.Right) / 2;
              middle = Math.Max(Math.Max(middle, fromInteractionPoint.Position.X + 10), toInteractionPoint.Position.X + 10);
              p0 = new System.Windows.Point(fromInteractionPoint.Position.X, fromInteractionPoint.Position.Y);
              p1 = new System.Windows.Point(middle, fromInteractionPoint.Position.Y);
              p2 = new System.Windows.Point(middle, toInteractionPoint.Position.Y);
              p3 = new System.Windows.Point(toInteractionPoint.Position.X, toInteractionPoint.Position.Y);
            }
            // The preview is drawn three hairlines wide and dashed, so it stands apart from the
            // one-hairline frame.
            var previewPen = new Pen(Brushes.LightBlue, _scaleService.Hairline * 3)
            {
              DashStyle = DashStyles.Dash
            };
            drawingContext.DrawLine(previewPen, p0, p1);
            drawingContext.DrawLine(previewPen, p1, p2);
            drawingContext.DrawLine(previewPen, p2, p3);
          }
        }
      }
      // The highlight is drawn last, over everything else, whether or not the gizmo is selected.
      if (_gizmo.IsHighlighted)
      {
        drawingContext.DrawRectangle(_highlightBrushSelector.CurrentBrush, null, epsilon);
      }
    }

    /// <summary>
    /// This sets only the flag. Mouse capture and the preview keys are left as they are.
    /// </summary>
    internal void SetIsDragging(bool isDragging)
    {
      _isDragging = isDragging;
    }
  }
}
