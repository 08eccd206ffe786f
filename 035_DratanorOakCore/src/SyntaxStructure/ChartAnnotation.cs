/*
 * Canvas-domain annotation that carries the chart direction, whether plotting may overflow, and
 * the first day of the week, which defaults to Monday; IsFilled is always true.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

// Annotation that defines the chart plotting direction.
public sealed record ChartAnnotation(
    ISyntaxNodeProducer Producer,
    ChartDirection ChartDirection,
    bool AllowOverflow,
    DayOfWeek FirstDayOfWeek = DayOfWeek.Monday
) : ISyntaxNodeAnnotation
{
    public FilterDomain Domain => FilterDomain.Canvas;

    public bool IsFilled { get; } = true;
}
