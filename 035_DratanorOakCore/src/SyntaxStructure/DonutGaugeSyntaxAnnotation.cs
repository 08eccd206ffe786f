/*
 * Immutable descriptions for a donut gauge graphic. The annotation bundles a node producer, a
 * local calculation, a data pointer, a z-order and a style, and it always reports the Graphics
 * filter domain. DonutGaugeStyle holds the arc geometry: start and sweep angles, thickness, corner
 * style and fill mode.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class DonutGaugeSyntaxAnnotation : IFractionGraphicsSyntaxAnnotation
{
    /// <summary>
    /// Every reference argument is null-checked. The z-order is stored as given.
    /// </summary>
    public DonutGaugeSyntaxAnnotation(ISyntaxNodeProducer producer, ISyntaxLocalCalculation<double> calculation, IDataPointer dataPointer, int zOrder, DonutGaugeStyle donutGaugeStyle)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
        DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
        DonutGaugeStyle = donutGaugeStyle ?? throw new ArgumentNullException(nameof(donutGaugeStyle));
        ZOrder = zOrder;
    }

    public ISyntaxLocalCalculation<double> Calculation { get; }

    public IDataPointer DataPointer { get; }

    public FilterDomain Domain => FilterDomain.Graphics;

    public DonutGaugeStyle DonutGaugeStyle { get; }

    public bool IsFilled { get; }

    public ISyntaxNodeProducer Producer { get; }

    public int ZOrder { get; }
}

public sealed class DonutGaugeStyle
{
    /// <summary>
    /// The angles and thickness are stored without range checks.
    /// </summary>
    public DonutGaugeStyle(double startAngle, double sweepAngle, double thickness, DonutCornerStyle cornerStyle, DonutFillMode fillMode)
    {
        StartAngle = startAngle;
        SweepAngle = sweepAngle;
        Thickness = thickness;
        FillMode = fillMode;
        CornerStyle = cornerStyle;
    }

    public DonutCornerStyle CornerStyle { get; }

    public DonutFillMode FillMode { get; }

    public double StartAngle { get; }

    public double SweepAngle { get; }

    public double Thickness { get; }
}
