/*
 * Maps a dumbbell connector to a line segment that can be tested for collisions and drawn. Create
 * takes the pen, z-order and dash style from the connector's style and always uses round caps. The
 * bounds are computed on first access and cached. Render turns the two end points into one line
 * artifact shifted by the given offset.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class DumbbellConnectorMapElement : IConnectorMapElement
{
   /// <summary>
   /// Cache for Bounds. Everything it depends on is set only in the constructor, so it never needs
   /// clearing.
   /// </summary>
   private Rectangle? _boundingBox;

   public static DumbbellConnectorMapElement Create(DumbbellConnector connector)
   {
      var pen = Pen.Create(connector.Style.LineColor,
                           connector.Style.LineThickness);

      return new DumbbellConnectorMapElement(connector, pen, connector.Style.ZOrder, connector.Style.LineDashStyle, LineCap.Round);
   }

   private DumbbellConnectorMapElement(DumbbellConnector connector, Pen pen, int zOrder, Line? line = null, LineCap lineCap = LineCap.Flat)
   {
      // Both end points are validated before anything else is stored, and a null dash style falls
      // back to solid.
      Start = connector.Start.ValidateArgument(nameof(Start));
      End = connector.End.ValidateArgument(nameof(End));
      Connector = connector;
      Pen = pen;
      ZOrder = zOrder;
      Line = line ?? Line.Solid;
      LineCap = lineCap;
   }

   public Rectangle BoundingBox => Bounds;
   public Rectangle Bounds
   {
      get
      {
         // With round caps, each cap reaches past its end, so the box around both ends grows by
         // half the thickness on every side; a thickness of 4 adds 2. Otherwise the two corners
         // are the start and the end, each pushed half the thickness across the line in opposite
         // directions.
         _boundingBox ??= LineCap == LineCap.Round
                             ? Rectangle.From([Start, End]).Inflate(Pen.Thickness / 2.0) // Include the rounding
                             : Rectangle.From([Start + (End - Start).CounterClockwiseOrthogonal().Normalized() * (Pen.Thickness / 2.0),
                                               End - (End - Start).CounterClockwiseOrthogonal().Normalized() * (Pen.Thickness / 2.0)]);
         return _boundingBox.Value;
      }
   }

   public DumbbellConnector Connector { get; }
   public Point End { get; }
   public LineCap LineCap { get; }
   public Line Line { get; }
   public double LineThickness => Connector.Style.LineThickness;
   public ISyntaxNodePath NodePath => Connector.NodeKey;
   public Pen Pen { get; }
   public int ZOrder { get; }
   public IEnumerable<Rectangle> Primitives
   {
      get { yield return BoundingBox; }
   }
   public Point Start { get; }

   public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
   public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
   {
      // The z-order is taken from ZOrder, and both ends use the same cap.
      yield return new LineArtifact(Start + offset,
                                    End + offset,
                                    ZOrder,
                                    Line,
                                    Pen,
                                    LineCap,
                                    LineCap,
                                    null);

   }
}
