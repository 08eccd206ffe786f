/*
 * Text-domain run annotation for date-time data reached through its data pointer. The constructor
 * rejects a null producer or pointer.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class DateTimeRunAnnotation : IRunAnnotation, IDataContainer
{
    public DateTimeRunAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
    }

    public IDataPointer DataPointer { get; }

    public FilterDomain Domain => FilterDomain.Text;

    /// <summary>
    /// Not set anywhere, so it is always false.
    /// </summary>
    public bool IsFilled { get; }

    public ISyntaxNodeProducer Producer { get; }
}
