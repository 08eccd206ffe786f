namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects a syntax node with the specific <see cref="SyntaxAnnotation.Producer"/>.
/// </summary>
public sealed class ProducerSelector
    : ISyntaxNodeSelector
{
    private readonly ISyntaxNodeProducer _producer;

    public ProducerSelector(ISyntaxNodeProducer producer)
    {
        _producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    /// <summary>
    /// Accepts any match where <see cref="SyntaxAnnotation.Producer"/> is equal to the producer that
    /// makes this selector.
    /// </summary>
    /// <returns>A value indicating whether the node is accepted by the selector.</returns>
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Reference identity is used, so an equal but separate producer instance does not match;
        // it does not match producer children either.
        return ReferenceEquals(path.Current.Annotation.Producer, _producer);
    }
}
