/*
 * Renders every renderable map element. For cagr, value-jump, combined value-jump and
 * level-difference-track elements, it cuts their line artifacts wherever they cross that element's
 * own labels whose ellipse or rounded-rectangle background is fully transparent. IsLabelForElement
 * pairs labels with elements. Each line then passes through OutsideLabel once per label.
 * OutsideLabel finds the parameter interval inside the label with IntersectEllipse or the per-axis
 * Intersect, and keeps only the pieces before and after it.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Clips cagr(aux) helper lines so they stop on the boundary of their label instead of
/// running through the label's text.
/// </summary>
static class AuxiliaryLabelLineClipper
{
   public static IEnumerable<IRenderArtifact> Render(IEnumerable<ICollidablePlotElement> elements, Vector offset, Rectangle clipBounds)
   {
      // Materialized once so the filter is not re-run for every element.
      var transparentLabels = elements
         .OfType<LabelMapElement>()
         .Where(label => label.Element.Child is EllipseShape { BackgroundBrush.BackgroundColor.IsFullyTransparent: true }
            or RoundedRectangleShape { BackgroundBrush.BackgroundColor.IsFullyTransparent: true }).ToArray();

      foreach (var element in elements.OfType<IRenderableMapElement>())
      {
         var labels = transparentLabels.Length != 0
            && element is CagrLineMapElement or IValueJumpLineMapElement or CombinedValueJumpMapElement or LevelDifferenceTrackMapElement
               ? [.. transparentLabels.Where(label => IsLabelForElement(label, element))]
               : Array.Empty<LabelMapElement>();

         foreach (var artifact in element.Render(offset, clipBounds))
         {
            if (labels.Length != 0 && artifact is LineArtifact line)
            {
               // Each label splits the surviving pieces again, so a line crossing two labels can
               // come out as three segments.
               IEnumerable<LineArtifact> segments = [line];
               foreach (var label in labels)
               {
                  // These are declared inside the loop, so each deferred SelectMany keeps its own
                  // label's bounds and shape kind.
                  var bounds = label.Bounds.Offset(offset);
                  var isEllipse = label.Element.Child is EllipseShape;
                  segments = segments.SelectMany(segment => OutsideLabel(segment, bounds, isEllipse));
               }

               foreach (var segment in segments)
                  yield return segment;
            }
            else
            {
               yield return artifact;
            }
         }
      }
   }

   static bool IsLabelForElement(LabelMapElement label, IRenderableMapElement element)
   {
      // A label belongs to an element when the label's parent node path matches the element's
      // path. Labels with no parent never match.
      var parent = label.Element.NodePath.Parent;
      if (parent is null)
         return false;

      return element switch
      {
         CagrLineMapElement cagr => parent.NodePathIsSame(cagr.NodePath),
         IValueJumpLineMapElement valueJump => parent.NodePathIsSame(valueJump.Auxiliary.Path),
         CombinedValueJumpMapElement combined => combined.Auxiliaries.Any(x => parent.NodePathIsSame(x.Auxiliary.Path)),
         LevelDifferenceTrackMapElement track when track.NodePath is not null => parent.NodePathIsSame(track.NodePath),
         _ => false
      };
   }

   public static IEnumerable<LineArtifact> OutsideLabel(LineArtifact line, Rectangle label, bool isEllipse = false)
   {
      // The line is treated as start + direction·t, with t from 0 at the start point to 1 at the
      // end point.
      var direction = line.EndPoint - line.StartPoint;

      var enter = 0.0;
      var leave = 1.0;

      // For rectangles, the x and y slabs narrow one shared interval. The && skips the y test once
      // x already rules out an overlap.
      var overlaps = isEllipse
         ? IntersectEllipse(line.StartPoint, direction, label, ref enter, ref leave)
         : Intersect(line.StartPoint.X, direction.X, label.Left, label.Right, ref enter, ref leave)
            && Intersect(line.StartPoint.Y, direction.Y, label.Top, label.Bottom, ref enter, ref leave);

      if (overlaps is false)
      {
         yield return line;
         yield break;
      }

      // For example, enter 0.3 and leave 0.7 keep the pieces over t in [0, 0.3] and [0.7, 1]. If
      // the line starts inside the label, enter stays 0 and no first piece is emitted.
      if (enter > 0.0)
      {
         yield return new LineArtifact(
            line.StartPoint,
            line.StartPoint + direction * enter,
            line.ZOrder,
            line.Line,
            line.Thickness,
            line.Color,
            line.StartCap,
            LineCap.Flat,
            line.Data);
      }

      if (leave < 1.0)
      {
         yield return new LineArtifact(
            line.StartPoint + direction * leave,
            line.EndPoint,
            line.ZOrder,
            line.Line,
            line.Thickness,
            line.Color,
            LineCap.Flat,
            line.EndCap,
            line.Data);
      }
   }

   /// <summary>
   /// Clips a segment against an ellipse by solving the segment/ellipse intersection along a
   /// parameter <c>t</c> in <c>[0, 1]</c>, narrowing the interval on each pass so the segment keeps
   /// only its parts outside the ellipse.
   /// </summary>
   static bool IntersectEllipse(Point start, Vector direction, Rectangle bounds, ref double enter, ref double leave)
   {
      var rx = bounds.Width / 2;
      var ry = bounds.Height / 2;

      if (rx <= 0 || ry <= 0)
         return false;

      // Scaling by the radii turns the ellipse into a unit circle, so the crossing points solve |p
      // + t·d|² = 1, the quadratic built from a, b and c below.
      var px = (start.X - bounds.Center.X) / rx;
      var py = (start.Y - bounds.Center.Y) / ry;
      var dx = direction.X / rx;
      var dy = direction.Y / ry;

      var a = dx * dx + dy * dy;
      // A zero-length line has no direction to intersect with, so it is kept whole.
      if (a == 0.0)
         return false;

      var b = 2 * (px * dx + py * dy);
      var c = px * px + py * py - 1;
      var discriminant = b * b - 4 * a * c;

      // A tangent or a miss leaves the line uncut.
      if (discriminant <= 0.0)
         return false;

      var sqrt = Math.Sqrt(discriminant);
      enter = Math.Max(enter, (-b - sqrt) / (2 * a));
      leave = Math.Min(leave, (-b + sqrt) / (2 * a));

      return enter < leave;
   }

   /// <summary>
   /// Narrows the interval <c>[enter, leave]</c> over which the segment lies within one axis of the
   /// bounds. Returns <c>false</c> when the segment cannot pass through that axis.
   /// </summary>
   static bool Intersect(double start, double delta, double minimum, double maximum, ref double enter, ref double leave)
   {
      // A line parallel to this axis has no crossing parameter. It overlaps only if its start lies
      // between the bounds, and the interval is left unchanged.
      if (Math.Abs(delta) < 1E-10)
         return start >= minimum && start <= maximum;

      // For example, start 0, delta 10, minimum 2 and maximum 5 give t values 0.2 and 0.5. With a
      // negative delta they swap order, which the Min/Max below absorbs.
      var t1 = (minimum - start) / delta;
      var t2 = (maximum - start) / delta;

      enter = Math.Max(enter, Math.Min(t1, t2));
      leave = Math.Min(leave, Math.Max(t1, t2));

      return enter < leave;
   }
}
