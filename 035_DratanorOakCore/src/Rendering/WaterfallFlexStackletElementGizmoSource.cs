using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
/// Represents an <see cref="IIntercategoryStackedColumnPlot"/> <see cref="INodeGizmoSource"/>.
/// </summary>
public sealed class WaterfallFlexStackletElementGizmoSource : INodeGizmoSource
{
   /// <summary>
   /// Initializes a new instance of <see cref="WaterfallFlexStackletElementGizmoSource"/>.
   /// </summary>
   /// <param name="barPoint">Associated bar point.</param>
   public WaterfallFlexStackletElementGizmoSource(BarPoint barPoint, ChartDirection chartDirection)
   {
      // NodePath and Value are read from this bar point on every access, not copied, and a bar
      // point without a value reports 0.
      BarPoint = barPoint;
      ChartDirection = chartDirection;
   }

   /// <inheritdoc />
   public ISyntaxNodePath NodePath => BarPoint.NodeKey;

   /// <summary>
   /// Gets the evaluated value bound to the <see cref="NodePath"/>.
   /// </summary>
   public double Value => BarPoint.Value.GetValueOrDefault();
   /// <summary>
   /// Gets the associated bar point.
   /// </summary>
   public BarPoint BarPoint { get; }

   /// <summary>
   /// Gets the chart direction.
   /// </summary>
   public ChartDirection ChartDirection { get; }
}
