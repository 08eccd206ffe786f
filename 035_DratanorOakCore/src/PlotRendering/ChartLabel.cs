/*
 * An immutable label pairs an element with its placement and the colour and thickness of its
 * affinity line. The With methods return new copies with one part replaced, and the size is
 * measured lazily per instance.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ChartLabel
{
    /// <summary>
    /// Defaults the affinity line to black with a thickness of 0.5.
    /// </summary>
    public static ChartLabel Create(ChartLabelElement element, ILabelPlacement labelPlacement)
        => new ChartLabel(element, labelPlacement, Colors.Black, 0.5);

    public ChartLabel(ChartLabelElement element, ILabelPlacement labelPlacement, Color affinityLineColor, double lineThickness)
    {
        Element = element;
        LabelPlacement = labelPlacement;
        AffinityLineColor = affinityLineColor;
        LineThickness = lineThickness;
    }

    public Color AffinityLineColor { get; }

    public ChartLabelElement Element { get; }

    public ILabelPlacement LabelPlacement { get; }

    public double LineThickness { get; }

    public Size Size
    {
        get
        {
            // The element is measured against an infinite size on the first read only, then
            // cached. Copies made by the With methods start with no cached size, so they measure
            // again.
            _size ??= Measure();
            return _size.Value;
        }
    }

    private Size? _size;

    private Size Measure()
        => Element.Measure(Size.Infinite).DesiredSize;

    public ChartLabel WithElement(ChartLabelElement element)
        => new ChartLabel(element, LabelPlacement, AffinityLineColor, LineThickness);

    public ChartLabel WithLabelPlacement(ILabelPlacement labelPlacement)
        => new ChartLabel(Element, labelPlacement, AffinityLineColor, LineThickness);
}
