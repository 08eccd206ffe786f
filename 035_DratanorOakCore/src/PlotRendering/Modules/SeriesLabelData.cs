/*
 * Immutable holder that pairs a mapped label with a rectangle and the brush painted behind it; all
 * three values are fixed at construction.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public sealed class SeriesLabelData
{
   public SeriesLabelData(LabelMapElement label, Rectangle bounds, IBrush backgroundBrush)
   {
      Label = label;
      Bounds = bounds;
      BackgroundBrush = backgroundBrush;
   }

   public IBrush BackgroundBrush { get; }

   public Rectangle Bounds { get; }

   public LabelMapElement Label { get; }
}
