/*
 * Maps a single dumbbell data point to a marker centred on the point's location and sized by the
 * style's marker width and height. Render chooses between an invisible gizmo box and the marker
 * shape built by MarkerRenderingResource, and both use the shifted z-order.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Runtime.InteropServices.Marshalling;
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public record DumbbellMarkerMapElement(DumbbellPoint DataPoint, DumbbellPlotElementStyle Style, ISyntaxNodePath NodePath) 
   : IMarkerMapElement
{
   public static DumbbellMarkerMapElement Create(DumbbellPoint dumbbellPoint) => new(dumbbellPoint, dumbbellPoint.Style, dumbbellPoint.NodeKey);
   public Rectangle Bounds => Rectangle.CenteredOn(DataPoint.Location, new Size(Style.MarkerWidth, Style.MarkerHeight));
   public Rectangle BoundingBox => Bounds;
   public int ZOrder => Style.ZOrder;

   public IEnumerable<Rectangle> Primitives { get { yield return BoundingBox; } }
   /// <summary>
   /// Compares by identity rather than by the record's value equality, so two markers with equal
   /// data still count as different elements.
   /// </summary>
   public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

   private IEnumerable<IRenderArtifact> RenderMarkerGizmoBox(Vector offset, int zOrder)
   {
      var markerBounds = MarkerRenderingResource.GetMarkerBounds(Style.MarkerWidth, Style.MarkerHeight,DataPoint.Location + offset);
      // The transparent fill and zero-width transparent pen keep the box invisible while still
      // emitting an artifact at the marker bounds.
      yield return new RectangleArtifact(markerBounds, zOrder, new SolidColorBrush(Colors.Transparent), Pen.Create(Colors.Transparent, 0.0), null);
   }


   public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
   {
      const int heightOffset = 2007;
      // The style z-order is shifted by a fixed amount and then placed relative to the shared
      // marker z-order of 2010, as for line markers.
      var zOrder = Style.ZOrder - heightOffset + 2010;

      if (Style.MarkerKind == MarkerKind.GizmoBox)
          return RenderMarkerGizmoBox(offset, zOrder);

      return MarkerRenderingResource.RenderMarker(Style.MarkerKind, zOrder, Style.MarkerFill, Style.MarkerWidth, Style.MarkerHeight, DataPoint.Location + offset);
   }
}
