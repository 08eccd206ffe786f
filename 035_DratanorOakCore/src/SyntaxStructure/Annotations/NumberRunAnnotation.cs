/*
 * Marks a text run that renders a number, tying it to its producer and to the data it shows.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// Annotation identifying run token used for number/value rendering.
/// </summary>
public sealed class NumberRunAnnotation(
    ISyntaxNodeProducer producer,
    IDataPointer dataPointer) : 
    ISyntaxNodeAnnotation,
        IRunAnnotation,
        IDataContainer
{
    /// <summary>
    /// Both null checks run at construction, so an instance never holds a null producer or a null
    /// data pointer.
    /// </summary>
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    public IDataPointer DataPointer { get; } = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));

    public FilterDomain Domain => FilterDomain.Text;

    public bool IsFilled { get; } = false;
}
