namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;

/// <summary>
/// Represents annotations that hold text run data.
/// </summary>
/// <param name="producer">The producer of the syntax node.</param>
/// <param name="dataPointer">The data pointer of the text run data.</param>
public sealed class TextRunAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer) : IRunAnnotation
{
    /// <inheritdoc />
    public IDataPointer DataPointer { get; } = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));

    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Text;

    /// <inheritdoc />
    public bool IsFilled { get; }

    /// <inheritdoc />
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));
}
