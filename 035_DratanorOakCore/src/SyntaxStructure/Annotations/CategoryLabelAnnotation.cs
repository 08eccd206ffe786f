/*
 * Immutable text-domain label annotation that ties a syntax-node producer to a data pointer and an
 * axis level, with an optional placement. Its two With methods return new instances with one value
 * changed and leave the original as it was.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class CategoryLabelAnnotation : ILabelAnnotation, IDataContainer
{
    /// <summary>
    /// Delegates with a null placement, so LabelPlacement stays null for annotations built this
    /// way.
    /// </summary>
    public CategoryLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, IAxisLevel level)
        : this(producer, dataPointer, level, null) { }

    public CategoryLabelAnnotation(
        ISyntaxNodeProducer producer,
        IDataPointer dataPointer,
        IAxisLevel level,
        ILabelPlacement? labelPlacement
    )
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
        // Only the producer and the data pointer are null-checked; level and placement are stored
        // as given.
        Level = level;
        LabelPlacement = labelPlacement;
    }

    public IDataPointer DataPointer { get; }

    public FilterDomain Domain => FilterDomain.Text;

    public bool IsFilled => false;

    public IAxisLevel Level { get; }

    public ILabelPlacement? LabelPlacement { get; }

    public ISyntaxNodeProducer Producer { get; }

    public CategoryLabelAnnotation WithDataPointer(ConcreteDataPointer dataPointer) =>
        new(Producer, dataPointer, Level, LabelPlacement);

    public CategoryLabelAnnotation WithLevel(DateAxisLevel level) => new(Producer, DataPointer, level, LabelPlacement);
}
