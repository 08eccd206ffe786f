/*
 * Map element that draws stacked area series as filled paths. Each segment of every series becomes
 * one path artifact with its style's background fill and z-order. It has no collision primitives,
 * so it never takes part in overlap checks.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using System.Text;

using Dratanor.Oak.Core.PlotRendering.Modules;

using Grunt.Chromatics;
using Dratanor.Elements.Artifacts;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record AreaPlotMapElement(
   ImmutableArray<ImmutableArray<SeriesSegmentData>> Series, 
   ValuePointContainerStacked<AreaPoint> ValuePoints,
   Rectangle Bounds)
   : IRenderableMapElement
{
   public Rectangle BoundingBox => Bounds;

   public IEnumerable<Rectangle> Primitives
   {
      get { yield break; }
   }

   public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

   public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
   {
      // Flattens the nested series arrays so each segment is drawn on its own, in array order.
      foreach (var series in Series.SelectMany(x => x))
      {
         // Segment geometry is placed relative to the bounds' top-left corner plus the render
         // offset. Segments are filled only, since their stroke is Pen.None.
         var path = new PathArtifact(
            position: Bounds.Point + offset,
            scale: 1,
            zOrder: series.Style.ZOrder,
            fill: new SolidColorBrush(series.Style.Background),
            line: Line.Solid,
            stroke: Pen.None,
            pathGeometry: series.Geometry,
            startCap: LineCap.Round,
            endCap: LineCap.Round);

         yield return path;
      }
   }
   
   public override string ToString()
   {
      var builder = new StringBuilder();
      builder.Append("AreaPlotMapElement");
      builder.Append(" { ");
      if (PrintMembers(builder))
         builder.Append(' ');
      builder.Append('}');
      return builder.ToString();
   }
}
