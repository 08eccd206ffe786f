using System;
using System.Collections.Immutable;

using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
/// Represents a <see cref="IValueAxis"/> <see cref="INodeGizmoSource"/>.
/// </summary>
public sealed class ValueLineGizmoSource : INodeGizmoSource
{
   /// <summary>
   /// Initializes a new instance of <see cref="ValueLineGizmoSource"/>.
   /// </summary>
   /// <param name="nodePath">Associated syntax node path.</param>
   /// <param name="bounds">Bounding rectangle for the source.</param>
   public ValueLineGizmoSource(
      ISyntaxNodePath nodePath, 
      Rectangle bounds,
      double value, 
      double valueLineY, 
      IValueAxis valueAxis, 
      double origin,
      Position previewLabelPosition, 
      double thickness, Point start, Point end)
   {
      // The node path is the only argument checked for null; every other value, including the
      // value axis, is stored exactly as passed.
      NodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));
      Bounds = bounds;
      Value = value;
      ValueLineY = valueLineY;
      ValueAxis = valueAxis;
      Origin = origin;
      PreviewLabelPosition = previewLabelPosition;
      Thickness = thickness;
      Start = start;
      End = end;
   }

   /// <inheritdoc />
   public ISyntaxNodePath NodePath { get; }

   /// <inheritdoc />
   public Rectangle Bounds { get; }

   /// <summary>
   /// Gets the evaluated current value of the value line bound to the <see cref="NodePath"/>.
   /// </summary>
   public double Value { get; }

   /// <summary>
   /// The constructor does not check this for null, so readers must allow a null axis.
   /// </summary>
   public IValueAxis ValueAxis { get; }

   public double Origin { get; }

   public Position PreviewLabelPosition { get; }

   public Point Start { get; }

   public double Thickness { get; }

   public double ValueLineY { get; }

   public Point End { get; }
}
