/*
 * Annotation that attaches a date-axis configuration to its producer. The producer is
 * null-checked, and the annotation sits in both the graphics and text filter domains.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class DateAxisAnnotation : ISyntaxNodeAnnotation
{
    public DateAxisAnnotation(ISyntaxNodeProducer producer, DateAxisConfiguration dateAxisConfiguration)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        DateAxisConfiguration = dateAxisConfiguration;
    }

    public DateAxisConfiguration DateAxisConfiguration { get; }

    public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

    /// <summary>
    /// Never assigned, so it reads false.
    /// </summary>
    public bool IsFilled { get; }

    public ISyntaxNodeProducer Producer { get; }
}
