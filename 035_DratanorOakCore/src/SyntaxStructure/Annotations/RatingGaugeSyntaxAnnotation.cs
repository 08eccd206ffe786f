/*
 * Graphics annotation for a rating gauge, pairing a producer with a double-valued calculation and
 * a data pointer; only the producer is null-checked.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// The class is not sealed, and it reports IsFilled as true, unlike every other annotation in this
/// folder.
/// </summary>
public class RatingGaugeSyntaxAnnotation(
    ISyntaxNodeProducer producer,
    ISyntaxLocalCalculation<double> calculation,
    IDataPointer dataPointer) :
        IGraphicsSyntaxAnnotation
{
    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    public ISyntaxLocalCalculation<double> Calculation { get; } = calculation;

    public FilterDomain Domain => FilterDomain.Graphics;

    public IDataPointer DataPointer { get; } = dataPointer;

    /// <inheritdoc/>
    public bool IsFilled { get; } = true;
}
