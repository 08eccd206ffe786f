/*
 * Map element for one area-plot marker. Its box is the style's marker size centered on Position
 * and serves as both its bounds and its only collision primitive. It renders a marker at the
 * offset position unless the style's marker kind is None.
 */
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Text;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record AreaMarkerMapElement(Point Position, AreaPlotElementStyle Style, ISyntaxNodePath NodePath)
   : IMarkerMapElement
{
   public Rectangle BoundingBox => Bounds;

   /// <summary>
   /// Centers the box on Position. For example, Position (10, 20) with width 6 and height 4 gives a
   /// rectangle at (7, 18) of size 6×4.
   /// </summary>
   public Rectangle Bounds => new(
      Position.X - Style.MarkerWidth / 2d,
      Position.Y - Style.MarkerHeight / 2d,
      Style.MarkerWidth,
      Style.MarkerHeight);

   public int ZOrder => Style.ZOrder;

   public IEnumerable<Rectangle> Primitives
   {
      get
      {
         yield return BoundingBox;
      }
   }

   /// <summary>
   /// Identity comparison, so two equal-valued records still count as different elements.
   /// </summary>
   public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

   public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
   {
      return Style.MarkerKind != MarkerKind.None
         ? MarkerRenderingResource.RenderMarker(Style.MarkerKind, Style.ZOrder, Style.MarkerFill, Style.MarkerWidth, Style.MarkerHeight, Position + offset)
         : [];
   }
   
   public override string ToString()
   {
      var builder = new StringBuilder();
      builder.Append("AreaMarkerMapElement");
      builder.Append(" { ");
      if (PrintMembers(builder))
         builder.Append(' ');
      builder.Append('}');
      return builder.ToString();
   }
}
