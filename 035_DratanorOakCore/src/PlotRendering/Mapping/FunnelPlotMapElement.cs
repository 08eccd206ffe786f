/*
 * Draws a funnel plot as one filled rectangle per value point, plus translucent trapezoids joining
 * each pair of consecutive bars in a series. Bounds are recomputed from the value points on every
 * access. Render builds the connectors and the bars as lazy sequences and joins them into one
 * artifact stream.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Library.Extensions;
using Color = Grunt.Chromatics.Color;
using Colors = Grunt.Chromatics.Colors;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record FunnelPlotMapElement(ValuePointContainer<FunnelValuePoint> ValuePoints, PlotGuides PlotGuides) :
   IRenderableMapElement
{
   #region constants
   /// <summary>
   /// Alpha out of 255 for connector fills, so each connector shows as a faded copy of the first
   /// bar's colour.
   /// </summary>
   private const int c_connectorAlpha = 80;
   #endregion

   public Rectangle BoundingBox => Bounds;
   public Rectangle Bounds => CalculateBounds();
   public IEnumerable<Rectangle> Primitives
   {
      get { yield return Bounds; }
   }
   
   /// <summary>
   /// Empty point bounds are ignored, and if none remain the result is a zero-size rectangle at the
   /// origin.
   /// </summary>
   private Rectangle CalculateBounds() =>
      ValuePoints.Series
                 .SelectMany(x => x.Values)
                 .Select(x => x.Bounds)
                 .Where(x => !x.IsEmpty)
                 .DefaultIfEmpty(new Rectangle(0, 0, 0, 0))
                 .SelectMany(x => x.ToPoints())
                 .Pipe(x => Rectangle.From(x.ToArray().AsSpan()));
   public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
   public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
   {
      var connectors = RenderConnectors(offset);
      var bars = RenderBars(offset);

      // Union drops any artifact equal to one already yielded, and the connectors come first in
      // the sequence.
      return connectors.Union(bars);
   }
   
   private IEnumerable<IRenderArtifact> RenderBars(Vector offset)
   {
      var points = ValuePoints.Series.SelectMany(x => x.Values);

      foreach (var point in points)
      {
         var rectangleArtifact = new RectangleArtifact(point.Bounds.Offset(offset),
                                                        point.Style.ZOrder,
                                                        new SolidColorBrush(point.Style.Background),
                                                        Pen.Create(Colors.Transparent, 0.0),
                                                        null);
         yield return rectangleArtifact;
      }
   }

   private IEnumerable<IRenderArtifact> RenderConnectors(Vector offset)
   {
      foreach (var series in ValuePoints.Series)
      {
         var connectables = series.Values.ToArray();

         // Walks adjacent pairs, so a series with n points gives at most n − 1 connectors.
         for (var i = 0; i < connectables.Length - 1; i++)
         {
            var point0 = connectables[i];
            var point1 = connectables[i + 1];

            Position position;
            double baseWidth, topWidth, connectorLeft, connectorTopRatio, connectorTop, connectorHeight;

            // Every yield break in this block ends the whole sequence, not just the current
            // series. It fires on non-consecutive categories, on two zero-width bars, and on bars
            // that touch or overlap vertically.
            if (point0.CategoryIndex == point1.CategoryIndex - 1)
            {
               if (point0.Bounds.Width == 0 && point1.Bounds.Width == 0)
                  yield break;

               // The wider bar becomes the trapezoid's base and sets its left edge and width. For
               // example, widths 40 then 100 give Left, base 100, top 40 and ratio 0.4. Equal
               // widths take the Right branch with ratio 1.
               if (point1.Bounds.Width > point0.Bounds.Width)
               {
                  position = Position.Left;
                  baseWidth = point1.Bounds.Width;
                  topWidth = point0.Bounds.Width;
                  connectorLeft = point1.Bounds.Left;
               }
               else
               {
                  position = Position.Right;
                  baseWidth = point0.Bounds.Width;
                  topWidth = point1.Bounds.Width;
                  connectorLeft = point0.Bounds.Left;
               }

               connectorTopRatio = topWidth / baseWidth;

               connectorTop = point0.Bounds.Bottom;
               // The connector fills the vertical gap from the first bar's bottom to the second
               // bar's top.
               connectorHeight = point1.Bounds.Top - point0.Bounds.Bottom;
               if (connectorHeight <= 0)
                  yield break;

               var connectorRect = new Rectangle(connectorLeft, connectorTop, baseWidth, connectorHeight);
               var color = point0.Style.Background;
               var zOrder = point0.Style.ZOrder;
               var connectorColor = Color.FromArgb(c_connectorAlpha, color.R, color.G, color.B);

               yield return new IsoscelesTrapezoidArtifact(connectorRect.Offset(offset),
                                                      zOrder,
                                                      position,
                                                      connectorTopRatio,
                                                      new SolidColorBrush(connectorColor),
                                                      Pen.Create(Colors.Transparent, 0.0));
            }
            else
               yield break;
         }
      }
   }
}
